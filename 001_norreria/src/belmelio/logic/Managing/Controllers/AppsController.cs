/*
 * Issues requests that change or reload the app list and maps the replies onto listener callbacks.
 * The edit methods pass DefaultRequest, by name, only the arguments each action needs. The load
 * query builds a Select AppsListMessage itself and wraps the listener in a weak reference. Every
 * reply comes back through processResponse.
 */
using belmelio.logic.Managing.ManagingEventArgs;
using belmelio.logic.Managing.Messages;
using System;
using System.Linq;

namespace belmelio.logic.Managing.Controllers
{
		public partial class AppsController : BaseController
		{
				public void Refresh(IAnswerListener listener)
				{
						DefaultRequest(ActionTypes.Refresh, listener);
				}

				public void Insert(IAnswerListener listener, string path, string name)
				{
						DefaultRequest(ActionTypes.Insert, listener, path: path, name: name);
				}

				public void Delete(IAnswerListener listener, int id, string path)
				{
						DefaultRequest(ActionTypes.Delete, listener, id, path);
				}
				public void Update(IAnswerListener listener, int id, string path, int status)
				{
						DefaultRequest(ActionTypes.Update, listener, id, path, status: status);
				}

				/// <summary>
				/// Uses the same ActionTypes.Update as Update; the only difference is that the
				/// named argument cat is filled instead of status.
				/// </summary>
				public void UpdateCategory(IAnswerListener listener, int id, string path, int category)
				{
						DefaultRequest(ActionTypes.Update, listener, id, path, cat: category);
				}

				public void QueryLoadApps(IAnswerListener listener)
				{
						var listenerRef = new WeakReference<IAnswerListener>(listener);
						var requestMessage = new AppsListMessage(ActionTypes.Select, Direction.Request);
						sendQuery(requestMessage, listenerRef, 15000);
				}

				public override void processResponse(Message responseMessage, WeakReference<IAnswerListener> listener)
				{
						if (responseMessage is OKMessage)
						{
								if (listener != null && listener.TryGetTarget(out var l))
								{
										l.onAnswer(EventArgs.Empty);
										return;
								}
						}

						// An OKMessage that reaches a live listener returns above. A reply of any
						// type other than these two produces no callback, and neither does one
						// whose listener is gone.
						if (responseMessage is AppsListMessage && listener != null && listener.TryGetTarget(out var l2))
						{
								var eventArgs = new AppsListEventArgs();
								eventArgs.AppModelArray = ((AppsListMessage)responseMessage).AppModelArray;
								eventArgs.Update = ((AppsListMessage)responseMessage).Update;
								l2.onAnswer(eventArgs);
						}
				}
		}
}
