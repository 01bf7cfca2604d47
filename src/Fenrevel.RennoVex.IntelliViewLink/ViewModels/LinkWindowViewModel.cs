/*
 * Backs the link window: name, email and password start empty, and SaveCommand runs Save. A
 * successful save builds LinkSettings over a new ConfigurationXml, stores the link with no panels,
 * writes it and sets IsSaved.
 */
using System.Linq;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.IntelliViewLink.Xml;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf;
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

internal sealed class LinkWindowViewModel
{
    public LinkWindowViewModel()
    {
        Name = new(string.Empty);
        Email = new(string.Empty);
        Password = new(string.Empty);

        SaveCommand = new DelegatePredicateCommand(Save);
    }

    public bool IsSaved { get; private set; }

    public LinkNameViewModel Name { get; }
    public EmailAddressViewModel Email { get; }
    public PasswordViewModel Password { get; }
    public IPredicateCommand SaveCommand { get; }

    private bool Save()
    {
        // A non-null result from CommitIfAllValid stops the save, and false is returned to
        // DelegatePredicateCommand.
        if (new IPropertyViewModel[] { Name, Email, Password }.CommitIfAllValid() != null)
        {
            return false;
        }

        var settings = new LinkSettings(new ConfigurationXml());
        settings.Update(new Xml.Link(Name, Email, Password), Enumerable.Empty<Panel>());
        settings.Write();
        IsSaved = true;

        return true;
    }
}
