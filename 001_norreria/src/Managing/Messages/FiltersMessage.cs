/*
 * Exchanges filter state after the base Message header, with a different payload for each
 * ActionType. Update carries one filter ID and its on/off state, and Service carries a single
 * update flag. Select carries a FilterModelParts mask followed by filter records. The mask tells
 * FilterModel.Create which optional fields each record holds, so the same mask governs how every
 * record is read. Each constructor sets the fields that the matching SaveToStream branch writes.
 */
using System.Collections.Generic;
using System.IO;
using belmelio.logic.Model.ModelView;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
public class FiltersMessage : Message
{
			public bool ToggleStatus;
            /// <summary>
            /// Stays -1 until it is set or read from an Update message.
            /// </summary>
            public int FilterID = -1;
			
            public List<FilterModel> FilterModelArray;
            public bool UpdateView;
			
			public FilterModelParts Parts;
			
			public bool UpdateAction;
			public override void LoadFromStream(Stream stream, IBinaryConverter converter)
			{
				base.LoadFromStream(stream, converter);
				if (base.ActionType == ActionTypes.Update)
				{
					this.FilterID = converter.GetInt(stream);
					short toggleStatus = converter.GetShort(stream);
					// Only 0 means off; any other short value turns the filter on.
					if (toggleStatus == 0)
					{
						this.ToggleStatus = false;
						return;
					}
					this.ToggleStatus = true;
					return;
				}
				if (base.ActionType == ActionTypes.Service)
				{
					this.UpdateAction = converter.GetShort(stream) != 0;
					return;
				}
				if (base.ActionType == ActionTypes.Select)
				{
					int parts = converter.GetInt(stream);
					this.FilterModelArray = new List<FilterModel>();
					// A negative mask means the reply carries no filters: the list stays empty,
					// and Parts, UpdateAction and UpdateView keep their previous values.
					if (parts > -1)
					{
						this.Parts = (FilterModelParts)parts;
						this.UpdateAction = converter.GetShort(stream) != 0;
						this.UpdateView = converter.GetShort(stream) != 0;
						int count = converter.GetInt(stream);
						for (int i = 0; i < count; i++)
						{
							this.FilterModelArray.Add(FilterModel.Create(stream, converter, this.Parts));
						}
					}
				}
			}
			public override void SaveToStream(Stream stream, IBinaryConverter converter)
			{
				base.SaveToStream(stream, converter);
				if (base.ActionType == ActionTypes.Update)
				{
					converter.PutInt(stream, this.FilterID);
					converter.PutShort(stream, (short)(this.ToggleStatus == true ? 1 : 0));
					return;
				}
				if (base.ActionType == ActionTypes.Service)
				{
					converter.PutShort(stream, (short)(this.UpdateAction == true ? 1 : 0));
					return;
				}
				if (base.ActionType == ActionTypes.Select)
				{
					// A Select request sends the mask and the view flag. When a list is given, it
					// then sends the count and each filter's ID rather than the full record. With
					// a null list, nothing follows the view flag.
					converter.PutShort(stream, (short)this.Parts);
					converter.PutShort(stream, (short)(this.UpdateView == true ? 1 : 0));
					if (this.FilterModelArray != null)
					{
						converter.PutInt(stream, this.FilterModelArray.Count);
						foreach (FilterModel model in this.FilterModelArray)
						{
							converter.PutInt(stream, model.ID);
						}
					}
				}
			}


		public FiltersMessage(Stream stream, IBinaryConverter converter)
			: base(stream, converter) {}

		public FiltersMessage(ActionTypes actionType, Direction direction)
			: base(actionType, direction)
			{

			}

		public FiltersMessage(bool updateView, FilterModelParts parts)
			: base(ActionTypes.Select, Direction.Request) 
			{
				this.UpdateView = updateView;
				this.Parts = parts;
			}

		public FiltersMessage(List<FilterModel> filterModelArray, FilterModelParts parts)
			: base(ActionTypes.Select, Direction.Request) 
			{
				this.FilterModelArray = filterModelArray;
				// UpdateView is turned on whenever specific filters are requested.
				this.UpdateView = true;
				this.Parts = parts;
			}

		public FiltersMessage(bool updateAction)
			: base(ActionTypes.Service, Direction.Request) 
			{
				this.UpdateAction = updateAction;
			}

		public override MessageTypes MessageType {
			get {
				return MessageTypes.Filters;
			}
		}
}
}
