/*
 * Builds the view model for a link device: Create casts the device model to Xml.Link, wraps it in
 * an IntelliViewLinkViewModel with three app commands, then adds the device Import command, all
 * drawn from the two command sources captured at construction.
 */
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.RennoVex.IntelliViewLink.Xml;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

internal sealed class LinkViewModelCreator : DeviceViewModelCreator
{
    /// <summary>
    /// Supplies the Import command added to each created view model.
    /// </summary>
    private readonly DeviceCommands _deviceCommands;
    /// <summary>
    /// Supplies the Register, ViewLicense and CheckForUpdate commands passed to each view model's
    /// constructor.
    /// </summary>
    private readonly AppCommands _appCommands;

    public LinkViewModelCreator(DeviceCommands deviceCommands, AppCommands appCommands)
    {
        _deviceCommands = deviceCommands;
        _appCommands = appCommands;
    }

    /// <summary>
    /// The model must be an Xml.Link, or the cast throws; every link gets the Import command.
    /// </summary>
    public override DeviceViewModel Create(Device model, DeviceViewModel? parent, IDiagnostics diagnostics) =>
        new IntelliViewLinkViewModel((Xml.Link)model, _appCommands.Get(AppCommandId.Register), _appCommands.Get(AppCommandId.ViewLicense), _appCommands.Get(AppCommandId.CheckForUpdate))
        {
            Commands = { _deviceCommands.Get(DeviceCommandType.Import) }
        };
}
