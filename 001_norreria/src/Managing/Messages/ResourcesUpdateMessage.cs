/*
 * Requests a resources update and returns its result, with the payload chosen by Direction rather
 * than by ActionType. A request carries the WithStatus flag and an array of IDs set earlier
 * through FillData. A reply carries a map of doubles that becomes StatusById. Each branch reads in
 * the same order that the matching save branch writes.
 */
using System.Collections.Generic;
using System.IO;
using belmelio.utils.Converters;

namespace belmelio.logic.Managing.Messages
{
    internal class ResourcesUpdateMessage : belmelio.logic.Managing.Messages.Message
    {
        /// <summary>
        /// Set only through FillData or by LoadFromStream on a request; SaveToStream writes it as
        /// it stands.
        /// </summary>
        private int[] idList;

        public Dictionary<double, double> StatusById { get; set; }

        public bool WithStatus { get; set; }

        public ResourcesUpdateMessage(belmelio.logic.Managing.Messages.Direction dir) : base(belmelio.logic.Managing.Messages.ActionTypes.Select, dir)
        {
        }

        public ResourcesUpdateMessage(belmelio.logic.Managing.Messages.Direction dir, bool withStatusResponse = false) : base(belmelio.logic.Managing.Messages.ActionTypes.Select, dir)
        {
            this.WithStatus = withStatusResponse;
        }

        public ResourcesUpdateMessage(Stream stream, IBinaryConverter converter) : base(stream, converter)
        {
        }

        protected ResourcesUpdateMessage(belmelio.logic.Managing.Messages.ActionTypes actionType, belmelio.logic.Managing.Messages.Direction direction) : base(actionType, direction)
        {
        }

        public override void LoadFromStream(Stream stream, IBinaryConverter converter)
        {
            base.LoadFromStream(stream, converter);
            if (this.Direction == belmelio.logic.Managing.Messages.Direction.Request)
            {
                this.WithStatus = converter.GetBool(stream);
                this.idList = converter.GetIntArray(stream);
                return;
            }
            // Copies the pairs returned by the converter into a new Dictionary keyed by the same
            // values. Duplicate keys in that sequence would make ToDictionary throw.
            this.StatusById = global::System.Linq.Enumerable.ToDictionary(converter.GetDictionary(stream), (global::System.Collections.Generic.KeyValuePair<double, double> x) => { return x.Key; }, (global::System.Collections.Generic.KeyValuePair<double, double> y) => { return y.Value; });
        }

        public override void SaveToStream(Stream stream, IBinaryConverter converter)
        {
            base.SaveToStream(stream, converter);
            if (this.Direction == belmelio.logic.Managing.Messages.Direction.Request)
            {
                converter.PutBool(stream, this.WithStatus);
                converter.PutIntArray(stream, this.idList);
                return;
            }
            converter.PutDictionary(stream, this.StatusById);
        }

        public override belmelio.logic.Managing.Messages.MessageTypes MessageType =>
            belmelio.logic.Managing.Messages.MessageTypes.ResourcesUpdate;

        /// <summary>
        /// Sets the IDs that a request writes in SaveToStream.
        /// </summary>
        internal void FillData(int[] IdList)
        {
            this.idList = IdList;
        }
    }
}
