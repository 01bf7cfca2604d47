// Fenrevel.Panels.Common, Fenrevel.FenrevelServer and Fenrevel.RennoVex write PanelFlash.X for the record types of Fenrevel.Panels.Configuration.PanelFlash.
global using PanelFlash = Fenrevel.Panels.Configuration.PanelFlash;
