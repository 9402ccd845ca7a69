using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// download online status for things like offer wall and quick play
    /// </summary>


	public class ReqOnlineStatus : ProtoItem
	{
		/// <summary>
		/// Carries no fields.
		/// </summary>
		public ReqOnlineStatus () { }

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
