/*
 * Represents one app entry for data binding and builds it from a stream, where Create reads and
 * validates fields through an IBinaryConverter in a fixed order. The int _status backs StatusBool,
 * StatusInt and StatusInt_NotForGUI, so those three are views of one value, and only some setters
 * raise change notifications.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using belmelio.utils.Converters;
using belmelio.logic.Model.Enums;

namespace belmelio.logic.Model.ModelView
{
    public class AppModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Without an argument, CallerMemberName supplies the caller's name; the setters here pass
        /// explicit names instead, and a null name raises nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string name = null)
        {
            if (name != null) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }
        }

        public int Id { get; set; } = -1;

        public string Name { get; set; }

        private string _statusString;
        public string StatusString { get { return _statusString; } set { _statusString = value; OnPropertyChanged(V.ci.bni()); } }

        public string BinPath { get; set; }

        private int _status;
        /// <summary>
        ///  Status if app is blocked or not. True means blocked; false not blocked; null means unknown.
        /// </summary>
        public bool? StatusBool { get { return (_status == -1) ? new Nullable<bool>() : (_status != 0); } }

        private Nullable<int> _status_LastConfirmedValue;
        public Nullable<int> Status_LastConfirmedValue
        {
            get { return _status_LastConfirmedValue; }
            set { _status_LastConfirmedValue = value; OnPropertyChanged(V.ci.bnh()); OnPropertyChanged(V.ci.bmu()); }
        }

        public int StatusInt_NotForGUI
        {
            get { return _status; }
            // Apart from Create, this setter is the only writer of _status; StatusBool and
            // StatusInt have no setters, so any change to them comes through here, with two
            // notifications raised.
            set { _status = value; OnPropertyChanged(V.ci.bnf()); OnPropertyChanged(V.ci.bng()); }
        }

        public int StatusInt { get { return _status; } }

        public bool IsNew { get; set; }

        private AppCategoryId _appCategory;
        public AppCategoryId AppCategory { get { return _appCategory; } set { _appCategory = value; } }

        public string AppCategoryName { get; set; }

        public bool CanFilter { get; set; }

        private bool _customApp;
        public bool CustomApp { get { return _customApp; } set { _customApp = value; } }

        private bool _statusChanged;
        public bool StatusChanged { get { return _statusChanged; } set { _statusChanged = value; } }

        public bool BorderBoxShow { get; set; }

        private int _deleted;
        public int Deleted { get { return _deleted; } set { _deleted = value; } } //0 or 1 !!!

        #region IBinary
        /// <summary>
        /// Fields are read in this order: category, Id, status and deleted as ints, Name and
        /// BinPath as strings, then five 0-or-1 shorts. Any invalid value throws a plain Exception
        /// and leaves the stream partly consumed. StatusString, AppCategoryName and
        /// Status_LastConfirmedValue stay unset.
        /// </summary>
        public static AppModel Create(Stream stream, IBinaryConverter converter)
        {
            if (converter == null)  {  throw new Exception(V.ci.bmj());  }
            if (stream == null)  {  throw new Exception(V.ci.bmk());  }
            AppModel newObj = new AppModel();
            int value = converter.GetInt(stream);
            // Enum.IsDefined accepts only values declared in AppCategoryId, so an undeclared int
            // throws before Id is read.
            if (Enum.IsDefined(typeof(AppCategoryId), value)) {  newObj.AppCategory = (AppCategoryId)value;  }
            else  {   throw new Exception(V.ci.bmw());  }
            newObj.Id = converter.GetInt(stream);
            value = converter.GetInt(stream);
            // A value of 2 throws, while -1 is accepted and later reads as null through
            // StatusBool; the field is set directly, so no notification fires.
            if (value >= -1 && value <= 1) { newObj._status = value; }
            else { throw new Exception(V.ci.bmx()); }
            value = converter.GetInt(stream);
            if (value == 0 || value == 1) { newObj.Deleted = value; }
            else { throw new Exception(V.ci.bmy()); }
            string strvalue = converter.GetString(stream);
            if (strvalue != null) { newObj.Name = strvalue; }
            else { throw new Exception(V.ci.bmn()); }
            strvalue = converter.GetString(stream);
            if (strvalue != null) { newObj.BinPath = strvalue; }
            else { throw new Exception(V.ci.bmz()); }
            short svalue = converter.GetShort(stream);
            // A short of 0 gives false and 1 gives true; any other short, such as 2, throws, and
            // the same rule holds for the four flags below.
            if (svalue == 0 || svalue == 1) { newObj.IsNew = (svalue == 0)?false:true; }
            else { throw new Exception(V.ci.bna()); }
            svalue = converter.GetShort(stream);
            if (svalue == 0 || svalue == 1) { newObj.CustomApp = svalue == 1; }
            else { throw new Exception(V.ci.bnb()); }
            svalue = converter.GetShort(stream);
            if (svalue == 0 || svalue == 1) { newObj.CanFilter = svalue == 1; }
            else { throw new Exception(V.ci.bnc()); }
            svalue = converter.GetShort(stream);
            if (svalue == 0 || svalue == 1) { newObj.StatusChanged = svalue == 1; }
            else { throw new Exception(V.ci.bnd()); }
            svalue = converter.GetShort(stream);
            if (svalue == 0 || svalue == 1) { newObj.BorderBoxShow = svalue == 1; }
            else { throw new Exception(V.ci.bne()); }
            return newObj;
        }
        #endregion
    }

}
