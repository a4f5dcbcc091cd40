/*
 * Exchanges a map of resource versions. Requests carry only the base message header, while
 * responses also carry a dictionary of double keys to double values, moved through the converter's
 * dictionary methods. Both stream methods check Direction so the two layouts stay symmetric.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using belmelio.logic.Managing.Messages;
using belmelio.utils.Converters;

namespace norreria.gui.Managing.Messages
{
    class ResourcesVersionsMessage :Message
    {
        public ResourcesVersionsMessage(Direction direction) : base(ActionTypes.Select, direction)
        {
        }

        public ResourcesVersionsMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
        {

        }

        protected ResourcesVersionsMessage(ActionTypes actionType, Direction direction) : base(actionType, direction)
        {
        }




        /// <summary>
        /// Assigned by LoadFromStream only for responses, and otherwise left as whatever the caller
        /// set.
        /// </summary>
        public Dictionary<double, double>  VersionsById { get; set; }

        public override void LoadFromStream(Stream stream, IBinaryConverter converter)
        {
            base.LoadFromStream(stream, converter);

            // ToDictionary copies the converter's result into a new Dictionary owned by this
            // message.
            if (Direction.Equals(Direction.Response))
                VersionsById =
                    converter.GetDictionary(stream)
                        .ToDictionary(x => x.Key, y => y.Value);
        }

        public override void SaveToStream(Stream stream, IBinaryConverter converter)
        {
            base.SaveToStream(stream, converter);

            if (Direction.Equals(Direction.Response))
                converter.PutDictionary(stream, VersionsById);
        }

        public override MessageTypes MessageType => MessageTypes.ResourcesVersions;
    }
}
