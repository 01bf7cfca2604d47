/*
 * Abstracts the two license file pickers. In the implementation, null means no file was chosen.
 */
using Fenrevel.Core.Files;

namespace Fenrevel.SoftwareLicensing.Registration;

internal interface ILicenseDialogService
{
    ITextFile? GetLicenseFile();
    ITextFile? GetLicenseRequestFile(string defaultFileName);
}
