/*
 * Sends a store receipt JSON string with its store type, plus optional local currency and local
 * amount strings, as keys 1 to 4.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// receipt to be sent to consume added as iternal currency, different shop types
    /// </summary>


	public class ReqConsumePurchase : ProtoItem
	{
		/// <summary>
		/// Starts as GOOGLE_PLAY and crosses the wire as a uint: Write casts it, and ReadKey casts
		/// the ReadUint result back to StoreType.
		/// </summary>
		public StoreType storeType = StoreType.GOOGLE_PLAY;

		public string receiptJson = string.Empty;

		[DefaultValue("")]
		public string localCurrency = string.Empty;

		[DefaultValue("")]
		public string localAmount = string.Empty;

		public ReqConsumePurchase () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: storeType = (StoreType) _input.ReadUint(); break;
	            case 2: receiptJson = _input.ReadString(); break;
	            case 3: localCurrency = _input.ReadString(); break;
	            case 4: localAmount = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        _output.Write(1u, (uint) storeType);
	        _output.Write(2u, receiptJson);
	        // The two local fields are omitted when null or empty, while storeType and receiptJson
	        // are always written.
	        if (!String.IsNullOrEmpty(localCurrency))
	        {
	            _output.Write(3u, localCurrency);
	        }
	        if (!String.IsNullOrEmpty(localAmount))
	        {
	            _output.Write(4u, localAmount);
	        }
	    }
	}
}
