using belmelio.logic.Managing.Messages;
using System;

namespace belmelio.logic.Managing.Controllers
{
		public partial class AppsController
		{
				private void DefaultRequest(ActionTypes action, IAnswerListener listener, int id = -1, string path = null, string name = null, int? status = null, int? cat = null)
				{
						var listenerRef = new WeakReference<IAnswerListener>(listener);
						var requestMessage = new AppsListMessage(action, Direction.Request)
						{
								Id = id,
								Path = path,
								Name = name,
								Status = status,
								Category = cat
						};
						sendQuery(requestMessage, listenerRef, 15000);
				}
		}
}
