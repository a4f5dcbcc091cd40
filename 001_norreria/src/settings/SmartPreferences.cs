using System;
using norreria.Logic;
using Microsoft.Win32;

namespace belmelio.settings
{
    /// <summary>
    /// Settings live as values under a company key and then a product key below a base key in
    /// HKEY_LOCAL_MACHINE. Writing there needs write access to that hive.
    /// </summary>
    public class SmartPreferences
    {
        private static readonly string COMPANY = Constants.CompanyName;
        private static readonly string PRODUCT = Constants.ProductName;

        private static readonly string MANAGINGPORT = V.ci.bnz();
        private static readonly string LANGUAGE = V.ci.boa();

        private static readonly string FLAG_USER_ALREADY_REGISTERED = V.ci.bny();

        private static readonly string FLAG_USER_SUBSCRIBED_NOTIFICATION_PARENTAL_CONTROL = V.ci.bob();
        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static SmartPreferences instance = new SmartPreferences();

        /// <summary>
        /// Gets a instance.
        /// </summary>
        /// <returns></returns>
        public static SmartPreferences getInstance()
        {
            return instance;
        }

        /// <summary>
        /// Gets the setting value with given key. Returns defaultValue if setting is missing.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private object getValueByKey(String key, object defaultValue)
        {

            try
            {
                using (RegistryKey sofwKey = Registry.LocalMachine.OpenSubKey(V.ci.boc(), false))
                using (RegistryKey compKey = sofwKey.OpenSubKey(COMPANY, false))
                using (RegistryKey prodKey = compKey.OpenSubKey(PRODUCT, false))
                    return prodKey.GetValue(key, defaultValue, RegistryValueOptions.DoNotExpandEnvironmentNames);
            }
            catch (System.Exception)
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Puts specified setting value into the settings collection. Creates the section if needed. 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void setValueByKey(String key, object value)
        {
            // The base key must already exist. Company and product keys are created if absent, and
            // exceptions here reach the caller, unlike in reads.
            RegistryKey sofwKey = Registry.LocalMachine.OpenSubKey(V.ci.boc(), true);
            RegistryKey compKey = sofwKey.OpenSubKey(COMPANY, true);
            if (compKey == null) { compKey = sofwKey.CreateSubKey(COMPANY); }
            RegistryKey prodKey = compKey.OpenSubKey(PRODUCT, true);
            if (prodKey == null) { prodKey = compKey.CreateSubKey(PRODUCT); }
            prodKey.SetValue(key, value);
            prodKey.Close(); compKey.Close(); sofwKey.Close();
        }

        /// <summary>
        /// Returns flag declaring if user is registered.
        /// </summary>
        /// <returns></returns>
        public bool getFlagAlreadyRegisteredUser()
        {
            object returnValue = getValueByKey(FLAG_USER_ALREADY_REGISTERED, false);
            return getBoolFromObj(returnValue);
        }

        /// <summary>
        /// Sets flag declaring if user is registered.
        /// </summary>
        /// <param name="value"></param>
        public void setFlagAlreadyRegisteredUser(Boolean value)
        {
            setValueByKey(FLAG_USER_ALREADY_REGISTERED, value);
        }

        /// <summary>
        /// Returns setting for managing port.
        /// </summary>
        /// <returns></returns>
        public int getManagingPort()
        {
            // The cast only works for a value stored as an int, as setManagingPort writes it. Any
            // other stored type throws.
            return (int)getValueByKey(MANAGINGPORT, 0);
        }

        /// <summary>
        /// Sets setting for getManagingPort.
        /// </summary>
        /// <param name="value"></param>
        public void setManagingPort(int value)
        {
            setValueByKey(MANAGINGPORT, value);
        }

        /// <summary>
        /// Returns language setting according to ISO 639.
        /// </summary>
        /// <returns></returns>
        public string getLanguage()
        {
            // A non-string stored value makes this cast throw.
            return (string)getValueByKey(LANGUAGE, V.ci.bod());
        }

        /// <summary>
        /// Sets language setting according to ISO 639.
        /// </summary>
        /// <param name="value"></param>
        public void setLanguage(string value)
        {
            RegistryKey sofwKey = Registry.LocalMachine.OpenSubKey(V.ci.boc(), true);
            // One joined path opens company and product together. CreateSubKey creates every
            // missing level in it.
            string path = COMPANY + V.ci.bfr() + PRODUCT;
            RegistryKey norreriaKey = sofwKey.OpenSubKey(path, true);
            if (norreriaKey == null) { norreriaKey = sofwKey.CreateSubKey(path); }
            norreriaKey.SetValue(LANGUAGE, value);
            norreriaKey.Close(); sofwKey.Close();
        }

        /// <summary>
        /// SetValue stores a bool as its string text, so values written through this class come
        /// back as strings and are compared in lower case. A boxed bool is returned as is, and any
        /// other type gives false.
        /// </summary>
        private bool getBoolFromObj(object obj)
        {
            if (obj is bool)
            {
                return (bool)obj;
            }
            else if (obj is string)
            {
                if ((obj.ToString()).ToLower() == V.ci.Џ()) { return true; }
                return false;
            }
            else
            {
                return false;
            }
        }

        public bool getUserSubscribedNotificationParentalControl()
        {
            object returnValue = getValueByKey(FLAG_USER_SUBSCRIBED_NOTIFICATION_PARENTAL_CONTROL, false);
            return getBoolFromObj(returnValue);
        }

        public void setUserSubscribedNotificationParentalControl(bool value)
        {
            setValueByKey(FLAG_USER_SUBSCRIBED_NOTIFICATION_PARENTAL_CONTROL, value);
        }
    }
}
