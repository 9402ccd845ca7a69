using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get community factions recommended for the player to join
    /// </summary>


	public class ReqGetAllianceRecommendations : ProtoItem
	{
		/// <summary>
		/// Carries no fields.
		/// </summary>
		public ReqGetAllianceRecommendations () { }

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
