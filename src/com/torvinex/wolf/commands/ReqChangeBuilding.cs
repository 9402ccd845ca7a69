/*
 * Carries an array of ChangeBuildingTO entries under key 1, read as a list of nested objects and
 * written as one field.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// change building request
    /// </summary>


	public class ReqChangeBuilding : ProtoItem
	{
		public ChangeBuildingTO[] buildingsToChange = new ChangeBuildingTO[0];

		public ReqChangeBuilding () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: buildingsToChange = (ChangeBuildingTO[]) _input.ReadObjects(typeof(ChangeBuildingTO)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // Only a null array is omitted; an empty array is still written, and a reader that
	        // gets no key 1 keeps the empty default.
	        if (buildingsToChange != null)
	        {
	            _output.Write(1u, buildingsToChange);
	        }
	    }
	}
}
