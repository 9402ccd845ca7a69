/*
 * Carries a request to buy one resource with another. Key 1 holds the resource spent and key 2 the
 * resource purchased, each read and written as a nested Resource object; other keys are skipped.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// universal buy resource request command, allows to choose purchase and spend amounts directly
    /// </summary>


	public class ReqBuyResource : ProtoItem
	{
		[DefaultValue(null)]
		public com.torvinex.wolf.config.Resource spendResource = null;

		[DefaultValue(null)]
		public com.torvinex.wolf.config.Resource purchaseResource = null;

		public ReqBuyResource() { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: spendResource = (com.torvinex.wolf.config.Resource) _input.ReadObject(typeof(com.torvinex.wolf.config.Resource)); break;
	            case 2: purchaseResource = (com.torvinex.wolf.config.Resource) _input.ReadObject(typeof(com.torvinex.wolf.config.Resource)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null resource is left out of the output, and a reader then keeps that field null.
	        if (spendResource != null)
	        {
	            _output.Write(1u, spendResource);
	        }
	        if (purchaseResource != null)
	        {
	            _output.Write(2u, purchaseResource);
	        }
	    }
	}
}
