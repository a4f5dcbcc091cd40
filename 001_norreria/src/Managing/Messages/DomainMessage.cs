/*
 * Carries exception-domain entries as a list of DomainModel records behind the base Message
 * header. The convenience constructors build a request that holds a single model. Select replies
 * are decoded into the list. Any message whose list is not null writes an update flag, the count
 * and then each model.
 */
using System.Collections.Generic;
using System.IO;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class DomainMessage : Message
{

    public override MessageTypes MessageType
    {
        get
        {
            return MessageTypes.ExceptionDomains;
        }
    }
		
		public bool Update { get; set; }
		
		public List<DomainModel> DomainModelArray;

		public DomainMessage(string source, string domainName, int otherParam) : base(ActionTypes.Insert, Direction.Request)
		{
			this.DomainModelArray = new List<DomainModel>();
			DomainModel domainModel = new DomainModel()
			{
				Source = source,
				DomainName = domainName,
				OtherParameter = otherParam				
			};
			this.DomainModelArray.Add(domainModel);
		}
		
		public DomainMessage (ActionTypes actionType, DomainModel model) : base(actionType, Direction.Request)
		{
			this.DomainModelArray = new List<DomainModel>();
			this.DomainModelArray.Add(model);
		}

		public DomainMessage(Stream stream, IBinaryConverter binaryConverter)
			: base(stream, binaryConverter)
		{
		}

		public DomainMessage(ActionTypes actionType, Direction direction)
			: base(actionType, direction)
			{

			}

		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);
			if (this.ActionType == ActionTypes.Select)
			{
				// Below zero means no list follows: DomainModelArray is left empty and Update is
				// unchanged.
				short update = converter.GetShort(stream);
				this.DomainModelArray = new List<DomainModel>();
				if (update > -1)
				{
					this.Update = update != 0;
					int count = converter.GetInt(stream);
					for (int i = 0; i < count; i++)
					{
						this.DomainModelArray.Add(DomainModel.Create(stream, converter));
					}
				}
			}
		}

		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);
			if (this.DomainModelArray != null)
			{
				// Written whenever the list is not null, whatever the ActionType, in the same
				// flag, count and items layout that LoadFromStream reads for Select.
				converter.PutShort(stream, (short)(this.Update ? 1 : 0));
				converter.PutInt(stream, this.DomainModelArray.Count);
				foreach (DomainModel model in this.DomainModelArray)
				{
					model.WriteToConverter(stream, converter);
				}
			}
		}
}
}
