/*
 * Carries a list of MoveBuildingTO entries under key 1, read and written as nested objects.
 */
using raksha;

using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// edit village request
    /// </summary>


	public class ReqEditVillage : ProtoItem
	{
		public MoveBuildingTO[] moveBuildings = new MoveBuildingTO[0];

		public ReqEditVillage () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: moveBuildings = (MoveBuildingTO[]) _input.ReadObjects(typeof(MoveBuildingTO)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null array is skipped; without key 1, a reader keeps the empty array it starts
	        // with.
	        if (moveBuildings != null)
	        {
	            _output.Write(1u, moveBuildings);
	        }
	    }
	}
}
