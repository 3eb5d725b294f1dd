/*
 * Private helpers for the floating-license manager that read license data and read and write the
 * XML database file at dbPath through XPath. The record readers load the file, run a query whose
 * text comes from StringResourceLookup, and then count or format the matches. The typed attribute
 * readers all follow one pattern: fetch the attribute text with an empty default, act only when
 * VersionStringChecker.lny returns false for that text, and pass it through dvf.txk when bUnMask
 * is set and the validator's algorithm is Aes. They then parse the text and fall back to the
 * caller's default on any exception.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// QLM Managed Floating-License Component
    /// </summary>
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        #region Private methods

        /// <summary>
        /// Tries up to dtu.tuo(this) times and returns the first value duz.twy yields without
        /// throwing. After each failure it calls dtt.tum before the next try. A count of zero, or
        /// failure on every try, gives an empty string.
        /// </summary>
        private string LoadLicenseKey()
        {
            for(int i=0;i<dtu.tuo(this); ++i)
            {
                try
                {
                    return duz.twy(this);
                        
                }
                catch
                {
                    dtt.tum(dts.tuk(this));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Any failure while loading or querying is logged and reported as 0, so callers cannot
        /// tell a failed read from an empty result.
        /// </summary>
        private int ReadRecordCount()
        {
            try
            {
                System.Xml.XPath.XPathDocument doc;

                doc = SingletonHolder449.ogx(dbPath);
                System.Xml.XPath.XPathNavigator nav;
                nav = SingletonHolder450.ogz(doc);
                System.Xml.XPath.XPathNodeIterator it;
                it = SingletonHolder451.ohb(nav, StringResourceLookup.kol(35958));
                int nret;
                // The count is taken by dva.txa from the query iterator, not by walking the nodes
                // here.
                nret = dva.txa(it);
                return nret;
            }
            catch(Exception ex)
            {
                DiagnosticLogger.qnb(1,
                    90,
                    StringResourceLookup.kol(36736), ExceptionMessageFormatter.mdm(ex));
            }
            return 0;
        }

        /// <summary>
        /// Appends one formatted entry per matching node, built from its two attributes, each read
        /// with an empty default. Example: two matches give two entries joined in node order. No
        /// matches give an empty string.
        /// </summary>
        private string ReadDatabaseValue()
        {
            try
            {
                System.Xml.XPath.XPathDocument doc;

                doc = SingletonHolder449.ogx(dbPath);
                System.Xml.XPath.XPathNavigator nav;
                nav = SingletonHolder450.ogz(doc);
                System.Xml.XPath.XPathNodeIterator it;
                it = SingletonHolder451.ohb(nav, StringResourceLookup.kol(35497));

                System.Xml.XPath.XPathNavigator navNode;
                string name = string.Empty;
                string version = string.Empty;
                string strResult = string.Empty;
                while (SingletonHolder452.ohd(it))
                {
                    navNode = SingletonHolder453.ohf(it);

                    name = dui.tvq(navNode, StringResourceLookup.kol(35403), "");
                    version = dui.tvq(navNode, StringResourceLookup.kol(35406), "");
                    
                    strResult = StringConcatenator.lxc(strResult, MessageFormatterEx.kxl(StringResourceLookup.kol(35423), name, version));
                }
                return strResult;
            }
            catch (System.Exception ex)
            {
                DiagnosticLogger.qnb(1,
                    90,
                    StringResourceLookup.kol(34059), ExceptionMessageFormatter.mdm(ex));
                // Unlike ReadRecordCount, this rethrows after logging, so callers must handle the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Replaces the file at dbPath with the subtree under nav, using settings prepared by dvb
        /// and dvc.
        /// </summary>
        private void WriteDatabaseXml(System.Xml.XPath.XPathNavigator nav)
        {
            System.Xml.XmlWriterSettings settings = null;
            System.Xml.XmlWriter writer = null;

            settings = dvb.txc();
            dvc.txe(settings, true);

            // Create runs outside the try, so if it throws there is no writer to close. The
            // finally block only runs once the writer exists.
            writer = System.Xml.XmlWriter.Create(dbPath, settings);
            try
            {
                nav.WriteSubtree(writer);
                ahq.mvz(writer);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent or any step throws, such as a null
        /// parent.
        /// </summary>
        private string GetAttributeText(System.Xml.XmlNode oParent, string sName)
        {
            string sAttrName = String.Empty;
            try
            {
                System.Xml.XmlAttribute attrName = SingletonHolder076.nec(SingletonHolder075.nea(oParent), sName);
                if (attrName != null)
                {
                    sAttrName = SingletonHolder277.ntq(attrName);
                }
            }
            catch
            {
            }
            return sAttrName;
        }

        /// <summary>
        /// Keeps iValue unless the attribute exists and IntParser.mcu returns without throwing.
        /// </summary>
        private int GetAttributeInt(System.Xml.XmlNode oParent, string sName, int iValue)
        {
            int nRet = iValue;
            try
            {
                System.Xml.XmlAttribute attrName = SingletonHolder076.nec(SingletonHolder075.nea(oParent), sName);
                if (attrName != null)
                {
                    nRet = IntParser.mcu(SingletonHolder277.ntq(attrName));
                }
            }
            catch
            {
            }
            return nRet;
        }

        /// <summary>
        /// The transform applies only when bUnMask is true and the validator's algorithm is Aes.
        /// Otherwise the raw text is parsed. A failure in either the transform or the parse keeps
        /// defVal.
        /// </summary>
        private bool GetAttributeBool(System.Xml.XPath.XPathNavigator oNav, string attr, bool defVal, bool bUnMask)
        {
            bool useStrong, ret = defVal;
            string sAttrValue;

            sAttrValue = dui.tvq(oNav, attr, "");

            if (!VersionStringChecker.lny(sAttrValue))
            {
                try
                {
                    // Short-circuit order means the validator is not queried when bUnMask is
                    // false.
                    useStrong = (bUnMask &&
                                 (cgm.qtt(LicenseStoreAccessor.tam(validator)) == QlmEncryptionAlgorigthm.Aes));
                    if (useStrong)
                    {
                        sAttrValue = dvf.txk(this, sAttrValue);
                    }

                    ret = SingletonHolder443.ogl(sAttrValue);
                }
                catch
                {
                }
            }
            return ret;
        }


        /// <summary>
        /// Same flow as GetAttributeBool, but the text is parsed with a format string from
        /// StringResourceLookup and a value from ClockProvider.loc(). Any failure keeps defVal.
        /// </summary>
        private System.DateTime GetAttributeDate(System.Xml.XPath.XPathNavigator oNav, string attr, System.DateTime defVal, bool bUnMask)
        {
            bool useStrong;
            System.DateTime ret = defVal;
            string sAttrValue;

            sAttrValue = dui.tvq(oNav, attr, "");

            if (!VersionStringChecker.lny(sAttrValue))
            {
                try
                {
                    useStrong = (bUnMask &&
                                 (cgm.qtt(LicenseStoreAccessor.tam(validator)) == QlmEncryptionAlgorigthm.Aes));
                    if (useStrong)
                    {
                        sAttrValue = dvf.txk(this, sAttrValue);
                    }

                    ret = DateStringParser.mim(sAttrValue, StringResourceLookup.kol(33889), ClockProvider.loc());
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Same flow as GetAttributeBool, parsed with IntParser.mcu. Text that fails to parse keeps
        /// defVal.
        /// </summary>
        private int GetNavigatorInt(System.Xml.XPath.XPathNavigator oNav, string attr, int defVal, bool bUnMask)
        {
            bool useStrong;
            int ret = defVal;
            string sAttrValue;

            sAttrValue = dui.tvq(oNav, attr, "");

            if (!VersionStringChecker.lny(sAttrValue))
            {
                try
                {
                    useStrong = (bUnMask &&
                                 (cgm.qtt(LicenseStoreAccessor.tam(validator)) == QlmEncryptionAlgorigthm.Aes));
                    if (useStrong)
                    {
                        sAttrValue = dvf.txk(this, sAttrValue);
                    }

                    ret = IntParser.mcu(sAttrValue);
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the looked-up text, transformed when the Aes condition holds. If the transform
        /// throws, the untransformed text is returned.
        /// </summary>
        private string GetNavigatorString(System.Xml.XPath.XPathNavigator nav, string attr, string defVal, bool bUnMask)
        {
            bool useStrong;
            string sAttrValue;

            sAttrValue = dui.tvq(nav, attr, "");

            if (!VersionStringChecker.lny(sAttrValue))
            {
                try
                {
                    useStrong = (bUnMask &&
                                 (cgm.qtt(LicenseStoreAccessor.tam(validator)) == QlmEncryptionAlgorigthm.Aes));
                    if (useStrong)
                    {
                        sAttrValue = dvf.txk(this, sAttrValue);
                    }
                }
                catch
                {
                }
            }

            return sAttrValue;
        }
        #endregion

        /// <summary>
        /// Plain holder pairing a setting name with its value. Both fields are public and stay
        /// mutable after construction.
        /// </summary>
        internal class ConfigPair
        {
            public string Name;
            public string Value;

            public ConfigPair(string name, string value)
            {
                Name = name;
                Value = value;
            }
        }
    }
}
