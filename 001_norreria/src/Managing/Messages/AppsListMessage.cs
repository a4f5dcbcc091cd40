/*
 * Carries application-list requests and replies, choosing which fields go on the wire after the
 * base Message header by ActionType. A Select reply is read as a short flag followed by a counted
 * list of AppModel records. Insert, Update and Delete each carry an Id and Path, plus Name for
 * Insert, or Status and Category for Update. Reading and writing must keep the same field order
 * for each action.
 */
using System.Collections.Generic;
using System.IO;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class AppsListMessage : Message
{

    public List<AppModel> AppModelArray {
			get;
            set;
        }

				public int? Status;
				
				public string Path;
				
				public string Name;
				
				public int? Category;
				
				public bool Update;
				
				public int Id;
		
		

		public AppsListMessage(Stream stream, IBinaryConverter converter)
			: base(stream, converter) {}

		public AppsListMessage(ActionTypes actionType, Direction direction)
			: base(actionType, direction)
			{

			}

		public override void LoadFromStream(Stream stream, IBinaryConverter converter)
		{
			base.LoadFromStream(stream, converter);
			switch (ActionType)
			{
			case ActionTypes.Select:
				
					// A negative flag means no list follows: AppModelArray stays empty and Update
					// keeps its previous value. Zero or any positive value sets Update and is
					// followed by the record count.
					short update = converter.GetShort(stream);
					AppModelArray = new List<AppModel>();
					if (update > -1)
					{
						Update = update != 0;
						int count = converter.GetInt(stream);
						for (int i = 0; i < count; i++)
						{
							// Each AppModel.Create call consumes one record from the stream, so
							// count must match the records that follow.
							AppModelArray.Add(AppModel.Create(stream, converter));
						}
					}
					break;
				
			case ActionTypes.Insert:
					
					Id = converter.GetInt(stream);
					
					Path = converter.GetString(stream);
				
					Name = converter.GetString(stream);
				
					break;
				
			case ActionTypes.Update:
					
					Id = converter.GetInt(stream);
					
					Path = converter.GetString(stream);
					
					// Status and Category are read back as plain ints, so a -2 written by
					// SaveToStream arrives here as -2 rather than as null.
					Status = converter.GetInt(stream);
					
					Category = converter.GetInt(stream);
					
					break;
				
			case ActionTypes.Delete:
					
					Id = converter.GetInt(stream);
					
					Path = converter.GetString(stream);
					
					break;
				
			default:
				break;
			}
		}

		public override void SaveToStream(Stream stream, IBinaryConverter converter)
		{
			base.SaveToStream(stream, converter);
			switch (ActionType)
			{
			case ActionTypes.Insert:
					converter.PutInt(stream, Id);
					converter.PutString(stream, Path);
					converter.PutString(stream, Name);
					break;

			case ActionTypes.Update:
					// -2 leaves the status or the category as it is
					converter.PutInt(stream, Id);
					converter.PutString(stream, Path);
					converter.PutInt(stream, Status ?? -2);
					converter.PutInt(stream, Category ?? -2);
					break;

			case ActionTypes.Delete:
					converter.PutInt(stream, Id);
					converter.PutString(stream, Path);
					break;

			default:
				break;
			}
		}

		public override MessageTypes MessageType {

            get {
				return MessageTypes.Applications;
			}
		}
}
}
