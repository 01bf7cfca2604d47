/*
 * Wraps every protocol body in one envelope: a message type number at tag 0, a transaction id at
 * tag 1 and a nested body under tag 2. The type number drives CreateData, which builds a fresh
 * empty body of the matching class over the shared Buffer and keeps it in _subClass. The typed
 * properties expose that one body and return null for every other type. To send, set MessageType
 * first, fill the body through its accessor, then call To. On receipt, From reads the header,
 * builds the body and lets it read itself. RoutingInfo, in the same file, is a separate two-string
 * header message.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	/// <summary>
	/// ProtocolMessage - A subclass container for protocol messages.
	/// </summary> 
	public class ProtocolMessage : Message
	{
        #region Constants

        /// <summary>
        /// Shares the value 1 with RoutingInfo below. CreateData has no case 1, so a
        /// ProtocolMessage can never be nested as its own body.
        /// </summary>
        public const ushort MessageEnum = 1;
        public const uint ProtocolVersion = 20;

        #endregion

        #region Members
    
        private UInt16		_MessageType = (UInt16)0;
        /// <summary>
        /// Copied to and from tag 1 unchanged; nothing in this class reads its value.
        /// </summary>
        private UInt32		_Tid	= (UInt32)0;
	    /// <summary>
	    /// Holds the one body object for the current MessageType, or null when the type has no
	    /// matching case. It is replaced, never reused, each time CreateData runs.
	    /// </summary>
	    private Message	_subClass	= null;

        #endregion

        #region Properties

        public UInt16 MessageType
        {
	        get	{ return _MessageType; }
	        // Assigning MessageType always rebuilds the body through CreateData, discarding any
	        // fields already set on the old one. An unmatched number leaves the body null, and the
	        // failure flag CreateData clears is local here, so the caller sees no error. Set this
	        // before filling in the body.
	        set	{ _MessageType = value; bool success = true; CreateData(ref success); }
        }
        public UInt32 Tid
        {
	        get	{ return _Tid; }
	        set	{ _Tid = value; }
        }
        public InitialStruct InitialMessage
        {
	        // Each typed accessor returns the body only when its runtime type is exactly the named
	        // class. Because the check uses GetType equality, a derived class would also give
	        // null. For example, with MessageType 67, MaintenanceRequest returns the body while
	        // MaintenanceResponse and every other accessor return null.
	        get { if (_subClass == null || _subClass.GetType() != typeof(InitialStruct)) { return null; } 
                  return (InitialStruct)_subClass; }
        }
	    public FinalStruct FinalMessage
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(FinalStruct)){return null;} 
		          return (FinalStruct)_subClass;}
	    }
	    public ObjectListStruct ObjectList
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(ObjectListStruct)){return null;} 
		          return (ObjectListStruct)_subClass;}
	    }
	    public RequestInformationStruct RequestInformation
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(RequestInformationStruct)){return null;} 
		          return (RequestInformationStruct)_subClass;}
	    }
	    public InformationStruct Information
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(InformationStruct)){return null;} 
		          return (InformationStruct)_subClass;}
	    }
	    public MultipleInformationResponseStruct MultipleInformation
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(MultipleInformationResponseStruct)){return null;} 
		          return (MultipleInformationResponseStruct)_subClass;}
	    }
	    public SignalStruct Signal
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(SignalStruct)){return null;} 
		          return (SignalStruct)_subClass;}
	    }
	    public SignalRequestStruct SignalRequest
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(SignalRequestStruct)){return null;} 
		          return (SignalRequestStruct)_subClass;}
	    }
	    public SignalResponseStruct SignalResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(SignalResponseStruct)){return null;} 
		          return (SignalResponseStruct)_subClass;}
	    }
	    public SignalSetNormalStruct SignalSetNormal
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(SignalSetNormalStruct)){return null;} 
		          return (SignalSetNormalStruct)_subClass;}
	    }
	    public SignalClearStruct SignalClear
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(SignalClearStruct)){return null;} 
		          return (SignalClearStruct)_subClass;}
	    }
	    public CommandStruct Command
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(CommandStruct)){return null;} 
		          return (CommandStruct)_subClass;}
	    }
	    public CommandResponseStruct CommandResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(CommandResponseStruct)){return null;} 
		          return (CommandResponseStruct)_subClass;}
	    }
	    public AsyncRemoteDataStruct AsyncRemoteData
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(AsyncRemoteDataStruct)){return null;} 
		          return (AsyncRemoteDataStruct)_subClass;}
	    }
	    public BlobRequestStruct BlobRequest
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(BlobRequestStruct)){return null;} 
		          return (BlobRequestStruct)_subClass;}
	    }
	    public BlobResponseStruct BlobResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(BlobResponseStruct)){return null;} 
		          return (BlobResponseStruct)_subClass;}
	    }
	    public HeartbeatStruct Heartbeat
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(HeartbeatStruct)){return null;} 
		          return (HeartbeatStruct)_subClass;}
	    }
	    public RoutingStateStruct RoutingState
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(RoutingStateStruct)){return null;} 
		          return (RoutingStateStruct)_subClass;}
	    }
	    public ServerConfigurationStruct ServerConfiguration
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(ServerConfigurationStruct)){return null;} 
		          return (ServerConfigurationStruct)_subClass;}
	    }
	    public ServerConfigurationRequestStruct ServerConfigurationRequest
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(ServerConfigurationRequestStruct)){return null;} 
		          return (ServerConfigurationRequestStruct)_subClass;}
	    }
	    public ServerConfigurationResponseStruct ServerConfigurationResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(ServerConfigurationResponseStruct)){return null;} 
		          return (ServerConfigurationResponseStruct)_subClass;}
	    }
	    public AudioServerConfigurationStruct AudioServerConfiguration
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(AudioServerConfigurationStruct)){return null;} 
		          return (AudioServerConfigurationStruct)_subClass;}
	    }
	    public AudioServerConfigurationRequestStruct AudioServerConfigurationRequest
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(AudioServerConfigurationRequestStruct)){return null;} 
		          return (AudioServerConfigurationRequestStruct)_subClass;}
	    }
	    public AudioServerConfigurationResponseStruct AudioServerConfigurationResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(AudioServerConfigurationResponseStruct)){return null;} 
		          return (AudioServerConfigurationResponseStruct)_subClass;}
	    }
	    public VersionRequestStruct VersionRequest
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(VersionRequestStruct)){return null;} 
		          return (VersionRequestStruct)_subClass;}
	    }
	    public VersionResponseStruct VersionResponse
	    {
		    get { if(_subClass==null || _subClass.GetType()!=typeof(VersionResponseStruct)){return null;} 
		          return (VersionResponseStruct)_subClass;}
	    }
        /// <summary>
        /// Same exact-type pattern as the accessors above, written out over several lines; it
        /// returns null until MessageType has been set to 67 or From has read that type.
        /// </summary>
        public MaintenanceRequestStruct MaintenanceRequest
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof(MaintenanceRequestStruct)) { return null; }
                return (MaintenanceRequestStruct)_subClass;
            }
        }
        public MaintenanceResponseStruct MaintenanceResponse
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof(MaintenanceResponseStruct)) { return null; }
                return (MaintenanceResponseStruct)_subClass;
            }
        }
        public DatabaseImportCommandStruct DatabaseImportCommand
        {
            get
            {
                if (_subClass == null || _subClass.GetType() != typeof(DatabaseImportCommandStruct)) { return null; }
                return (DatabaseImportCommandStruct)_subClass;
            }
        }

        #endregion

        /// <summary>
        /// The type starts at 0, which has no case, but the constructor does not call CreateData.
        /// The body is therefore simply null until MessageType is set or From runs.
        /// </summary>
        public ProtocolMessage(ProtocolBuffer buffer) : base(buffer)
		{
		}

		/// <summary>
		/// Create a subclass based on the MessageType field
		/// </summary>
		/// <param name="success">'false' if failed.</param>
        public override Message CreateData(ref bool success)
        {
            // Clearing first means an unmatched type leaves no stale body from a previous type
            // behind.
            _subClass = null; // default for no match
            
            // Each case builds an empty body over this message's Buffer and stores and returns it
            // in one step. The body's fields are filled later, by the caller or by From.
            switch (MessageType)
            {
                case 2: return _subClass = new InitialStruct(Buffer); 
                case 3: return _subClass = new FinalStruct(Buffer); 
                case 4: return _subClass = new ObjectListStruct(Buffer); 
                case 9: return _subClass = new RequestInformationStruct(Buffer); 
                case 10: return _subClass = new InformationStruct(Buffer); 
                case 33: return _subClass = new MultipleInformationResponseStruct(Buffer); 
                case 35: return _subClass = new SignalStruct(Buffer); 
                case 36: return _subClass = new SignalRequestStruct(Buffer); 
                case 37: return _subClass = new SignalResponseStruct(Buffer); 
                case 38: return _subClass = new SignalSetNormalStruct(Buffer); 
                case 39: return _subClass = new SignalClearStruct(Buffer); 
                case 40: return _subClass = new CommandStruct(Buffer); 
                case 50: return _subClass = new CommandResponseStruct(Buffer); 
                case 51: return _subClass = new AsyncRemoteDataStruct(Buffer); 
                case 52: return _subClass = new BlobRequestStruct(Buffer); 
                case 53: return _subClass = new BlobResponseStruct(Buffer); 
                case 54: return _subClass = new HeartbeatStruct(Buffer); 
                case 55: return _subClass = new RoutingStateStruct(Buffer); 
                case 56: return _subClass = new ServerConfigurationStruct(Buffer); 
                case 59: return _subClass = new ServerConfigurationRequestStruct(Buffer); 
                case 60: return _subClass = new ServerConfigurationResponseStruct(Buffer); 
                case 61: return _subClass = new AudioServerConfigurationStruct(Buffer); 
                case 63: return _subClass = new AudioServerConfigurationRequestStruct(Buffer); 
                case 64: return _subClass = new AudioServerConfigurationResponseStruct(Buffer);
                case 65: return _subClass = new VersionRequestStruct(Buffer); 
                case 66: return _subClass = new VersionResponseStruct(Buffer);
                // These three numbers equal the MessageEnum constants declared in
                // MaintenanceRequestStruct, MaintenanceResponseStruct and
                // DatabaseImportCommandStruct.
                case 67: return _subClass = new MaintenanceRequestStruct(Buffer);
                case 68: return _subClass = new MaintenanceResponseStruct(Buffer);
                case 69: return _subClass = new DatabaseImportCommandStruct(Buffer);
            }

            // This point is reached only when no case matched, for example MessageType 5. The flag
            // is cleared and null is returned, which From uses to skip reading a body.
            success = false;
            return _subClass;
        }

        /// <summary>
        /// Put all values into the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void To(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            // write non-default values
            Writer.PutValue(ref success, 0, MessageType);
            // The header order is the type at tag 0, then Tid at tag 1, then the body under tag 2.
            // From reads in the same order, and the cast to TagWriter on the next line throws if
            // Writer is another kind.
            Writer.PutValue(ref success, 1, Tid);
            ((TagWriter)Writer).PutTag(ref success, 2, true, -1);
            // A null body is skipped, so a message with an unmatched type still writes its header
            // and the tag 2 marker.
            _subClass?.To(ref success);

        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            // This reads into the field rather than through the MessageType setter, so the body is
            // not built here. CreateData is called explicitly once the tag has been read.
            Reader.GetValue(ref success, 0, ref _MessageType, false, 0);
            Reader.GetValue(ref success, 1, ref _Tid, false, 0);
            ((TagReader)Reader).GetTag(ref success, 2, true, false);
            // For an unknown type, CreateData returns null after clearing success, so no body is
            // read and the caller sees the failure. Otherwise the fresh body reads its own fields.
            // The TagReader cast above throws if Reader is another kind.
            if (CreateData(ref success) != null) _subClass.From(ref success);

        }

    };

    /// <summary>
    /// RoutingInfo - A header for message routing.
    /// </summary>
    public class RoutingInfo : Message
    {
        #region Constants

        /// <summary>
        /// Same value as ProtocolMessage.MessageEnum; the two classes cannot be told apart by this
        /// constant.
        /// </summary>
        public const ushort MessageEnum = 1;
        public const uint ProtocolVersion = 20;

        #endregion

        #region Members
    
        private string		_Source;
        private string		_Dest;

        #endregion

        #region Properties

        public string Source
        {
	        get	{ return _Source; }
	        set	{ _Source = value; }
        }
        public string Dest
        {
	        get	{ return _Dest; }
	        set	{ _Dest = value; }
        }

        #endregion

        public RoutingInfo(ProtocolBuffer buffer) : base(buffer)
		{
			// Both strings start empty rather than null, so To writes an empty string for an unset
			// endpoint unless a caller assigns null through a setter.
			_Source	="";
			_Dest	="";
		}

        /// <summary>
        /// Put all values into the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void To(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            // write non-default values
            Writer.PutValue(ref success, 0, Source);
            // Unlike optional fields in the body classes, Source and Dest are written even when
            // empty. From reads both with false and an empty default.
            Writer.PutValue(ref success, 1, Dest);

        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
                {success = false; return;}

            Reader.GetValue(ref success, 0, ref _Source, false, "");
            Reader.GetValue(ref success, 1, ref _Dest, false, "");

        }

    };

}
