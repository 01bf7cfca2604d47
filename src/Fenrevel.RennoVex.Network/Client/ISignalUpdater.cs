namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// Told by a MasterSignalSet when one of its signals changes or goes.
    /// </summary>
    public interface ISignalUpdater
    {
        void OnSignalUpdate(MasterSignalSet ths, Signal e);
        void OnSignalDelete(MasterSignalSet ths, Signal e);
    }
}
