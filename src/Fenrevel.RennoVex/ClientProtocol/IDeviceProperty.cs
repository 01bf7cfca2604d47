namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Device property interface. Represented in a client requested device properties
    /// callback. A typed IDeviceProperty&lt;T&gt; for specific value handling. There are
    /// built in null and typed null devices properties for simplifying UI binding, by
    /// returning non-null values to show that the property exists but doesn't have a
    /// value, as opposed to null which represents the property doesn't exist.
    /// </summary>
    public interface IDeviceProperty
    {
        /// <summary>
        /// The programmatic name of the property.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The untyped value of the property.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// The string value, formatted for display.
        /// </summary>
        string DisplayValue { get; }
    }

    /// <summary>
    /// Type safe derived interface that allows for a typed return.
    /// </summary>
    /// <typeparam name="T">Type to append onto the IDeviceProperty interface.</typeparam>
    public interface IDeviceProperty<out T> : IDeviceProperty
    {
        /// <summary>
        /// The typed value of the property.
        /// </summary>
        new T Value { get; }
    }
}
