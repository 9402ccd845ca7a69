/*
 * Sends the id of a quest to complete under key 1; reading skips other keys, and writing always
 * emits the id, empty or not.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// complete quest request
    /// </summary>


	public class ReqCompleteQuest : ProtoItem
	{
		public string questId = string.Empty;

		public ReqCompleteQuest () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: questId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        _output.Write(1u, questId);
	    }
	}
}
