namespace com.torvinex.wolf.commands
{
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqAttackContestNode</summary>
	public class ReqAttackContestNode : des::ProtoItem
	{
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: contestNodeId</summary>
		public string contestNodeId = string.Empty;

		/// <summary>Defines the constructor of ReqAttackContestNode</summary>
		public ReqAttackContestNode() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Only field 1 is read; other numbers are skipped.
			switch(key)
			{
				
				case 1:
					this.contestNodeId=_input.ReadString();
					break;

				default:
					
					_input.Skip();
					break;
			}
		}
		
			 }

		///
		/// <summary>Defines the function which writes the structure</summary>
		///
		
		public override void Write(des::ProtoOutput _output)
		{
		{ 
			
			// contestNodeId is written with no empty check, so field 1 is always present.
			_output.Write(1, (string)this.contestNodeId);

		}
		}
	}
}
