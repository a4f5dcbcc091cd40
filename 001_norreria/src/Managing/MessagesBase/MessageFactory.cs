/*
 * Turns an incoming stream into the matching Message subclass. The first byte is read as the
 * MessageTypes code. The stream, now positioned just after that byte, is passed with one shared
 * static BinaryConverter to that type's stream constructor. An empty stream or a code with no case
 * gives null, so callers have to check the result.
 */
using belmelio.logic.Managing.Messages;
using belmelio.utils.Converters;
using norreria.gui.Managing.Messages;

namespace belmelio.logic.Managing.MessagesBase {
public class MessageFactory {
	/// <summary>
	/// A single converter instance is shared by every message built here, across all callers.
	/// </summary>
	private static IBinaryConverter binaryConverter = new BinaryConverter();

		public static Message CreateMessage(global::System.IO.Stream stream)
		{
			// ReadByte returns -1 at end of stream, which keeps a missing type byte apart from
			// code 0. Only one byte is read, so codes above 255 can't be produced.
			int type = stream.ReadByte();
			if (type != -1)
			{
				switch ((MessageTypes)type)
				{
					
					case MessageTypes.GlobalSettings:
					{
						return new GlobalSettingMessage( stream, binaryConverter);
					}	                  
					case MessageTypes.LangSetting:
					{
						return new GlobalLanguagMessage(stream, binaryConverter);
					}					
					case MessageTypes.VersionActivationAndDate:
					{
						return new NorreriaVersionAndDate(stream, binaryConverter);
					}
					case MessageTypes.WindowsServicePing:
					{
						return new NorreriaServicePing( stream, binaryConverter);
					}	                    
					case MessageTypes.ExceptionDomains:
					{
						return new DomainMessage(stream, binaryConverter);
					}	                                        
					case MessageTypes.WindowsService:					
					{
						return new ServiceStopMessage(stream, binaryConverter);
					}
					case MessageTypes.StartFiltering:
					{
						return new StartFilteringMessage(stream, binaryConverter);
					}
					case MessageTypes.StopFiltering:
					{
						return new StopFilteringMessage(stream, binaryConverter);
					}
					case MessageTypes.StatisticsFiltering:
					{
						return new StatisticsFilteringDBMessage(stream, binaryConverter);
					}
					case MessageTypes.Success:
					{
						return new OKMessage(stream, binaryConverter);
					}
					case MessageTypes.ResourcesUpdate:
					{
						return new ResourcesUpdateMessage(stream, binaryConverter);
					}
					case MessageTypes.ResourcesVersions:
					{
						return new ResourcesVersionsMessage(stream, binaryConverter);
					}
					case MessageTypes.Applications:
					{
						return new AppsListMessage(stream, binaryConverter);
					}
					case MessageTypes.Filters:
					{
						return new FiltersMessage(stream, binaryConverter);
					}
					case MessageTypes.Activation:
					{
						return new ActivationMessage(stream, binaryConverter);
					}
					case MessageTypes.Feedback:
					{
						return new FeedbackMessage(stream, binaryConverter);
					}
					case MessageTypes.Registration:
					{
						return new RegistrationMessage(stream, binaryConverter);
					}
				}
				
			}
			// Reached both at end of stream and for a code that no case handles. In the second
			// case the type byte has already been consumed.
			return null;
		}
}
}
