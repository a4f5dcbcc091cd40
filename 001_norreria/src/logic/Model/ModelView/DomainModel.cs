/*
 * Holds a source, a domain name and an integer, and writes or reads them through an
 * IBinaryConverter in a fixed order: Source, DomainName, then OtherParameter. Create must read in
 * the same order that WriteToConverter writes.
 */
using belmelio.utils.Converters;
using System;
using System.IO;
using System.Text;

namespace belmelio.logic.Model.ModelView
{
    public class DomainModel
    {
        public string Source { get; set; }
        public string DomainName { get; set; }
        public int OtherParameter { get; set; }

        #region IBinary
        public void WriteToConverter(Stream stream, IBinaryConverter converter)
        {
            // The converter is checked before the stream, so with both null the exception carries
            // the bmj() message.
            if (converter == null) { throw new Exception(V.ci.bmj()); }
            if (stream == null) { throw new Exception(V.ci.bmk()); }
            converter.PutString(stream, Source);
            converter.PutString(stream, DomainName);
            converter.PutInt(stream, OtherParameter);
        }


        public static DomainModel Create(Stream stream, IBinaryConverter converter)
        {
            if (converter == null) { throw new Exception(V.ci.bmj()); }
            if (stream == null) { throw new Exception(V.ci.bmk()); }
            DomainModel newObj = new DomainModel();
            string strvalue = converter.GetString(stream);
            // A null string from the converter stops construction with an exception instead of
            // returning a partly filled object.
            if (strvalue != null) { newObj.Source = strvalue; }
            else { throw new Exception(V.ci.bmn()); }
            strvalue = converter.GetString(stream);
            if (strvalue != null) { newObj.DomainName = strvalue; }
            else { throw new Exception(V.ci.bmn()); }
            newObj.OtherParameter = converter.GetInt(stream);
            return newObj;
        }
        #endregion
    }
}
