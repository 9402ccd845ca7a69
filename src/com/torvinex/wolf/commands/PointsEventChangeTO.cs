namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure PointsEventChangeTO</summary>
	public class PointsEventChangeTO : des::ProtoItem
	{
		/// <summary>Defines the field eventParticipation: 1</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.PointsEventParticipationTO eventParticipation;
		/// <summary>Defines the field contributorPoints: 3</summary>
		[DefaultValue(0)]
		public int contributorPoints;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: contributorClide</summary>
		[DefaultValue("")]
		public string contributorClide = string.Empty;

		/// <summary>Defines the constructor of PointsEventChangeTO</summary>
		public PointsEventChangeTO() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// contributorClide is field 2 although it is declared after contributorPoints, which
			// is field 3. Declaration order does not matter, only these numbers.
			switch(key)
			{
				
				case 1:
					this.eventParticipation=(com.torvinex.wolf.model.PointsEventParticipationTO)_input.ReadObject(typeof(com.torvinex.wolf.model.PointsEventParticipationTO));
					break;
				case 2:
					this.contributorClide=_input.ReadString();
					break;
				case 3:
					this.contributorPoints=(int)_input.ReadInt();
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
			
			// A null participation, an empty clide and zero points are all omitted, so the reader
			// sees each one as its default.
			if(this.eventParticipation != null)
			{
				_output.Write(1, (des::ProtoItem)this.eventParticipation);
			}
			
			if(!string.IsNullOrEmpty(this.contributorClide))
			{
				_output.Write(2, (string)this.contributorClide);
			}
			
			if(this.contributorPoints != 0)
			{
				_output.Write(3, (int)this.contributorPoints);
			}

		}
		}
	}
}
