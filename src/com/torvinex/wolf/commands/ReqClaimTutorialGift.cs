/*
 * Sends one tutorial gift id string under key 1.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// tutorial gift request
    /// </summary>


	public class ReqClaimTutorialGift : ProtoItem
	{
		public string tutorialGiftId = string.Empty;

		public ReqClaimTutorialGift () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: tutorialGiftId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The id is written even if empty; any other key met while reading is skipped.
	        _output.Write(1u, tutorialGiftId);
	    }
	}
}
