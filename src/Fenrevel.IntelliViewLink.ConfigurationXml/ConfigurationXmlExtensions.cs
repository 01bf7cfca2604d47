using Fenrevel.Licensing.Cryptography;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

public static class ConfigurationXmlExtensions
{
    /// <summary>
    /// Compares data in two DataHolder and indicates if it has changed
    /// </summary>
    /// <param name="dataHolder">New settings</param>
    /// <param name="dataHolderOld">Old and valid settings (can be null if invalid)</param>
    /// <returns>True if should restart the database reopen is required</returns>
    public static bool DbChanged(this DataHolder dataHolder, DataHolder? dataHolderOld)
    {
        // Without valid old settings the connection always has to be reopened.
        if (dataHolderOld is null) return true;
        // get decrypted strings
        var userName = LocalMachine.Decrypt(dataHolder.Config.UserName, string.Empty);
        var userNameOld = LocalMachine.Decrypt(dataHolderOld.Config.UserName, string.Empty);
        var password = LocalMachine.Decrypt(dataHolder.Config.Password, string.Empty);
        var passwordOld = LocalMachine.Decrypt(dataHolderOld.Config.Password, string.Empty);

        var databasePassword = LocalMachine.Decrypt(dataHolder.Config.PanelDatabasePassword, string.Empty);
        var databasePasswordOld = LocalMachine.Decrypt(dataHolderOld.Config.PanelDatabasePassword, string.Empty);

        // check for differences looking at the items that affect the connection and the queries
        var changed = userName != userNameOld || password != passwordOld || databasePassword != databasePasswordOld;
        // see if nothing else changed
        try
        {
            // Panels are compared pairwise by position, so reordering the same panels counts as a
            // change.
            var oldEnum = dataHolderOld.Items.GetEnumerator();
            var newEnum = dataHolder.Items.GetEnumerator();
            var hasNextOld = oldEnum.MoveNext();
            var hasNextNew = newEnum.MoveNext();
            while (hasNextOld && hasNextNew && !changed)
            {
                if (oldEnum.Current.IP != newEnum.Current.IP) changed = true;
                if (oldEnum.Current.UserId != newEnum.Current.UserId) changed = true;
                if (oldEnum.Current.Port != newEnum.Current.Port) changed = true;
                if (oldEnum.Current.Address != newEnum.Current.Address) changed = true;
                // Names are copied from the new list into the old one while comparing, so a rename
                // alone never counts as a change.
                oldEnum.Current.Name = newEnum.Current.Name;
                hasNextOld = oldEnum.MoveNext();
                hasNextNew = newEnum.MoveNext();
            }

            // A longer or shorter panel list counts as a change even when every common entry
            // matches.
            if (hasNextNew != hasNextOld) changed = true;
        }
        catch
        {
            // Any failure while comparing, such as a null list, is treated as a change so the
            // connection gets reopened.
            changed = true;
        }

        return changed;
    }
}
