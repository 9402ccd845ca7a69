using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get cms session request (either quick play or offer wall)
    /// </summary>


	public class ReqGetCMS : ProtoItem
	{
		/// <summary>
		/// Carries no fields.
		/// </summary>
		public ReqGetCMS () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	    }
	}
}
