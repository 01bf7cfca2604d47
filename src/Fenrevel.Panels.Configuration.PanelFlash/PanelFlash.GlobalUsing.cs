// 005, 013 and 002 write PanelFlash.X for the record types of 017.
global using PanelFlash = Fenrevel.Panels.Configuration.PanelFlash;
