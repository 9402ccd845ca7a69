/*
 * Holds a clide and a new role string under keys 1 and 2, and skips any other key when reading.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// change alliance member role request
    /// </summary>


	public class ReqChangeRole : ProtoItem
	{
		public string clide = string.Empty;

		public string newRole = string.Empty;

		public ReqChangeRole () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: clide = _input.ReadString(); break;
	            case 2: newRole = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // Both strings are written unconditionally, even when empty; unlike optional fields
	        // elsewhere, they carry no DefaultValue.
	        _output.Write(1u, clide);
	        _output.Write(2u, newRole);
	    }
	}
}
