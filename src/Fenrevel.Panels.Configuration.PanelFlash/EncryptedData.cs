/*
 * Holds one encrypted flash record: JSON metadata, an encryption type byte, a 32-byte plaintext
 * hash, a 16-byte IV and the ciphertext. Setting Password builds the EncryptionEngine that every
 * encrypting and decrypting path here uses. The RawData and Data setters draw a fresh IV, hash the
 * plaintext, encrypt it and recompute Length. Their getters decrypt and check the result against
 * the stored hash through ValidateHash. Serialize and Deserialize move only the body, while the
 * FlashHeader stays on the object.
 */
using System.Collections;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class EncryptedData : IFlashRecord
{
	private const int HashSize = 32;
	private const int IvSize = 16;
	/// <summary>
	/// These are the fixed body bytes besides metadata and ciphertext, from the widths Serialize
	/// writes: 2 marker + 2 metadata length + 1 type + 32 hash + 16 IV = 53.
	/// </summary>
	private const int LengthAdjustSize = 53;

	private string _password;
	private EncryptionEngine _encryptionEngine;

	private FlashHeader _header;
	private uint _length;
	private string _metaData;
	private FileEncryptionType _encryptionType;
	private byte[] _hash;
	private byte[] _iv;
	private byte[] _data;
    private bool IsEncrypted => _encryptionEngine != null;

    public FlashHeader Header
    {
        get => _header;
        set => _header = value;
    }

    public uint Length
    {
        get => _length;
        set => _length = value;
    }

    /// <summary>
    /// Parses _metaData afresh on each access, so changes to the returned object do not reach the
    /// record.
    /// </summary>
    public EncryptedSegmentMetaDataJson MetaData => (EncryptedSegmentMetaDataJson)JsonConvert.DeserializeObject(_metaData, typeof(EncryptedSegmentMetaDataJson))!;

    public FileEncryptionType EncryptionType
    {
        get => _encryptionType;
        set => _encryptionType = value;
    }

    public byte[] Hash 
    { 
        get => _hash; 
        set => _hash = value; 
    }

    public byte[] Iv 
    { 
        get => _iv; 
        set => _iv = value; 
    }

    public byte[] RawData
    {
        get
        {
            // Without a password the stored bytes come back unchanged and unchecked.
            if (IsEncrypted)
            {
                var result = _encryptionEngine.Decrypt(_data, _iv);
                ValidateHash(result);
                return result;
            }

            return _data;
        }

        set
        {
            // The hash covers the plaintext, matching the check after decryption. Length becomes
            // 53 + 3 + ciphertext size, so 64 bytes of ciphertext gives 120.
            _iv = EncryptionEngine.RandomBytes(IvSize);
            _metaData = "{ }";
            _hash = EncryptionEngine.CreateHash(value);
            _data = _encryptionEngine.Encrypt(value, _iv);
            _length = (uint)(LengthAdjustSize + _metaData.Length + _data.Length);
        }
    }

    public PanelConfigurationFile Data
    {
        get
        {
            // Decrypts without checking IsEncrypted, so Password must be set first; a hash
            // mismatch throws before any parsing.
            var decryptedData = _encryptionEngine.Decrypt(_data, _iv);
            ValidateHash(decryptedData);
            using var stream = new MemoryStream(decryptedData);
            return new PanelConfigurationFileReader().ReadFromStream(stream);
        }

        set
        {
            _iv = EncryptionEngine.RandomBytes(IvSize);
            _metaData = GetMetaData(value);
            using var stream = new MemoryStream();
            new PanelConfigurationFileWriter().WriteToStream(stream, value);
            var encryptedPayload = stream.ToArray();
            // Hashes the serialized configuration before encryption, so the getter can check it
            // after decrypting.
            _hash = EncryptionEngine.CreateHash(encryptedPayload);
            _data = _encryptionEngine.Encrypt(encryptedPayload, _iv);
            _length = (uint)(LengthAdjustSize + _metaData.Length + _data.Length);
        }
    }

    public string Password
    {
        get => _password;

        set
        {
            _password = value;
            _encryptionEngine = _password == null ? null : new EncryptionEngine(_password);
        }
    }

    public EncryptedData()
    {
	    Init();

        _header = new FlashHeader
        {
            DataType = FlashDataType.Encrypted,
            Flags = 0
        };
    }

    public void Serialize(Stream stream)
    {
        // The ciphertext is written with no length prefix; Deserialize recovers its size from the
        // stream length.
        Structure.SerializeInt(stream, (ushort) 0xffff, typeof(ushort));
        Structure.SerializeInt(stream, (ushort) _metaData.Length, typeof(ushort));
        Structure.SerializeString(stream, _metaData, _metaData.Length);
        Structure.SerializeInt(stream, _encryptionType, typeof(byte));
        Structure.SerializeIntArray(stream, _hash, HashSize, typeof(byte));
        Structure.SerializeIntArray(stream, _iv, IvSize, typeof(byte));
        Structure.SerializeIntArray(stream, _data, _data.Length, typeof(byte));
    }

    public void Deserialize(Stream stream)
    {
        // Header magic number.
        Structure.DeserializeInt<ushort>(stream, typeof(ushort));
		// Taken from the whole stream, so the stream must hold exactly this record from its start.
		_length = (uint)stream.Length;
		var metaDataLength = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _metaData = Structure.DeserializeString(stream, metaDataLength);
        _encryptionType = Structure.DeserializeInt<FileEncryptionType>(stream, typeof(byte));
        _hash = Structure.DeserializeIntArray<byte>(stream, HashSize, typeof(byte));
        _iv = Structure.DeserializeIntArray<byte>(stream, IvSize, typeof(byte));
        
        // A 120-byte stream with 3-char metadata leaves 120 - 53 - 3 = 64 ciphertext bytes; a
        // result below zero makes the allocation throw.
        var dataLength = _length - LengthAdjustSize - _metaData.Length;
        _data = new byte[dataLength];
        _data = Structure.DeserializeIntArray<byte>(stream, (int)dataLength, typeof(byte));
    }

    public void Init()
    {
        Structure.InitFields(this);
        _hash = new byte[HashSize];
        _iv = Array.Empty<byte>();
        _data = Array.Empty<byte>();
    }

	private static string GetMetaData(PanelConfigurationFile config)
	{
		var result = new EncryptedSegmentMetaDataJson();
		// Fields are filled only when slot 0's first record is SoftwareAndVersion; otherwise a
		// default EncryptedSegmentMetaDataJson is serialized.
		var header = config[0].First().Header;
		if (header.DataType == FlashDataType.SoftwareAndVersion)
		{
			// "Model V2.1" splits on " V" into "Model" and "2.1"; a name without " V" has no
			// second part, and [1] throws.
			var slotOneApplicationName = config[0].GetStruct<SoftwareAndVersion>().ApplicationName.Split(new[] { " V" },
				StringSplitOptions.RemoveEmptyEntries);
			result.Model = slotOneApplicationName[0];
			result.Version = slotOneApplicationName[1];
			result.SerialNumber = config[0].GetStruct<EthernetId>().Options.NetBiosName;
			result.Name = config[0].GetStruct<SystemOptions>().PanelName;
			
			var networkDef = config[0].GetStruct<NetworkDefinition>();
			if (networkDef != null)
			{
				result.NetworkPanelId = (int)config[0].GetStruct<SystemOptions>().PanelId;
				result.NetworkId = (int)config[0].GetStruct<SystemOptions>().NetworkId;
				
				// One bit per panel, set when NetworkPanelInUse is flagged. Bytes round up, so 10
				// panels give 1 + 1 = 2 bytes, with panel 0 in the lowest bit of byte 0.
				var availablePanels = new BitArray(networkDef.Panels.Select(p => p.Flags.HasFlag(NetworkPanelFlags.NetworkPanelInUse)).ToArray());
				var networkMapByteCount = availablePanels.Count / 8;
				if (availablePanels.Count % 8 != 0)
				{
					++networkMapByteCount;
				}

				var networkMap = new byte[networkMapByteCount];
				availablePanels.CopyTo(networkMap, 0);
				result.NetworkMap = Convert.ToBase64String(networkMap); 
			}
			
			result.DatabaseTimeStamp = config[0].GetStruct<SystemOptions>().LastUpdateTime;
			result.DatabaseVersion = (uint)config[0].GetStruct<SystemOptions>().DatabaseVersion;
		}

		return JsonConvert.SerializeObject(result);
	}

    private void ValidateHash(byte[] sequence)
    {
		// Null input and a hash that differs from the stored one both throw
		// CryptographicException.
		if (sequence == null)
		{
			throw new CryptographicException();
		}

		if (!EncryptionEngine.CreateHash(sequence).SequenceEqual(_hash))
		{
			throw new CryptographicException();
		}
	}
}
