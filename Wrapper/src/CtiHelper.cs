/*
 * Collects CTI transactions under one Component so they can be ended together, and offers static
 * helpers that read integers, times, object ids and result codes from XML message elements. Hook
 * methods build a proxy bound to this helper and subscribe it before returning it. Request methods
 * build a request, set its Helper to this instance and send it, and CtiRequest's subscribe handler
 * then adds it to Trans. Disposing the component unsubscribes whatever is still in Trans before
 * disposing the designer container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using Wrapper;
using CommonUtils;
using System.Windows;

namespace Wrapper
{
    public class CtiHelper : Component
    {
        /// <summary>
        /// Transactions now bound to this helper, hidden from the designer; requests add and remove
        /// themselves here when their Helper is this instance.
        /// </summary>
        [Browsable(false)]
        public List<ICtiTran> Trans { get; private set; }

        public CtiHelper()
        {
            Init();
        }
        /// <summary>
        /// Adds itself to the container first, so disposing the container also disposes this helper
        /// and its transactions.
        /// </summary>
        public CtiHelper(IContainer container)
        {
            container.Add(this);
            Init();
        }
        private void Init()
        {           
            Trans = new List<ICtiTran>();
            InitializeComponent();
        }
        /// <summary>
        /// Always unsubscribes the first entry and relies on that call removing it from Trans, as
        /// CtiRequest's unsubscribe handler does when Helper is this instance; the loop ends only
        /// once the list is empty.
        /// </summary>
        private void DisposeTrans()
        {
            while (Trans.Count > 0)
            {
                Trans[0].Unsubscribe();
            }
        }

        /// <summary>
        /// Reads hex after a lowercase "0x" prefix, otherwise decimal in the current culture:
        /// "0x1F" gives 31, "0xFFFFFFFF" gives -1, "42" gives 42. The prefix test is
        /// case-sensitive, so "0X1F" reaches the decimal parse and throws FormatException.
        /// </summary>
        public static int ParseInteger(string str)
        {
            if (str.StartsWith("0x"))
                return int.Parse(str.Substring(2), NumberStyles.HexNumber);
            else
                return int.Parse(str);
        }
        /// <summary>
        /// Splits on commas, drops empty pieces and parses each like ParseInteger: "1,0x10,,3"
        /// gives {1, 16, 3}. Returns null, not an empty array, when nothing remains, as for "" or
        /// ",,". A space before "0x" hides the prefix, so that piece fails as decimal.
        /// </summary>
        public static int[] ParseIntegerList(string str)
        {
            string[] strs = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strs.Length == 0)
                return null;
            int[] ints = new int[strs.Length];
            int i = 0;
            foreach (string s in strs)
            {
                if (s.StartsWith("0x"))
                    ints[i++] = int.Parse(s.Substring(2), NumberStyles.HexNumber);
                else
                    ints[i++] = int.Parse(s);
            }
            return ints;
        }

        /// <summary>
        /// Exact, case-sensitive match; any other text, null included, maps to Unknown rather than
        /// throwing.
        /// </summary>
        public static CtiResult ParseResult(string str)
        {
            switch (str)
            {               
                case "OK":                      return CtiResult.Ok;
                case "INVALID_CALL_ID":         return CtiResult.InvalidCallId;
                case "MANDATORY_IE_MISSING":    return CtiResult.MandatoryIeMissing;
                case "INVALID_OBJECT":          return CtiResult.InvalidObject;
                case "REJECTED":                return CtiResult.Rejected;
                case "INVALID_STATE":           return CtiResult.InvalidState;
                case "PROCEEDING":              return CtiResult.Proceeding;
                case "USER_CANCEL":             return CtiResult.UserCancel;
                case "INVALID_USER":            return CtiResult.InvalidUser;
                case "DESTINATION_INVALID":     return CtiResult.DestinationInvalid;
                case "DESTINATION_UNKNOWN":     return CtiResult.DestinationUnknown;
                case "DB_ERROR":                return CtiResult.DbError;
                case "LOGIN_ALREADY_EXISTS":    return CtiResult.LoginAlreadyExists;
                case "TERMINAL_ALREADY_EXISTS": return CtiResult.TerminalAlreadyExists; 
                case "NO_PROXY_DEFINED":        return CtiResult.NoProxyDefined;
                case "NAME_LENGTH_INVALID":     return CtiResult.NameLengthInvalid;        
                case "NUMBER_LENGTH_INVALID":   return CtiResult.NumberLengthInvalid;
                case "GROUP_NOT_FOUND":         return CtiResult.GroupNotFound;       
                case "USER_NOT_FOUND":          return CtiResult.UserNotFound;        
                case "BUNDLE_NOT_FOUND":        return CtiResult.BundleNotFound;      
                default:                        return CtiResult.Unknown;
            }
        }

        /// <summary>
        /// Only the first child element named ieName is read. A missing element yields noIeValue;
        /// an element lacking the attribute gives an empty string, which ParseInteger rejects with
        /// FormatException.
        /// </summary>
        public static int GetInteger(XmlElement xml, string ieName, string attrName, int noIeValue)
        {
            XmlElement e = xml[ieName];
            if (e == null)
                return noIeValue;
            else
                return ParseInteger(e.GetAttribute(attrName));
        }

        /// <summary>
        /// A missing element yields default(DateTime), that is DateTime.MinValue; otherwise Time is
        /// parsed with DateTime.Parse in the current culture.
        /// </summary>
        public static DateTime GetTime(XmlElement xml, string ieName)
        {
            XmlElement e = xml[ieName];
            if (e == null)
                return new DateTime();
            else
                return DateTime.Parse(e.GetAttribute("Time"));
        }

        /// <summary>
        /// Gives -1 when the element is absent.
        /// </summary>
        public static int GetObjectId(XmlElement xml, string ieName)
        {
            return GetInteger(xml, ieName, "Id", -1);
        }

        /// <summary>
        /// A message without a CTI_IE_RESULT element counts as Ok.
        /// </summary>
        public static CtiResult GetResult(XmlElement xml)
        {
            XmlElement e = xml["CTI_IE_RESULT"];
            if (e == null)
                return CtiResult.Ok;
            else
                return ParseResult(e.GetAttribute("Result"));
        }

        /// <summary>
        /// Each Hook method hands back a proxy already subscribed and bound to this helper.
        /// </summary>
        public CtiHookGlobalProxy HookGlobal()
        {
            CtiHookGlobalProxy proxy = new CtiHookGlobalProxy(this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookAllProxy HookAll()
        {
            CtiHookAllProxy proxy = new CtiHookAllProxy(this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookObjectProxy HookObject(CtiObjectType objType, int objId)
        {
            CtiHookObjectProxy proxy = new CtiHookObjectProxy(objType, objId, this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookMsgProxy HookMsg(int userId)
        {
            CtiHookMsgProxy proxy = new CtiHookMsgProxy(userId, this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookProfileProxy HookProfile()
        {
            CtiHookProfileProxy proxy = new CtiHookProfileProxy(this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookParkProxy HookPark()
        {
            CtiHookParkProxy proxy = new CtiHookParkProxy(this);
            proxy.Subscribe();
            return proxy;
        }
        public CtiHookServiceProxy HookService()
        {
            CtiHookServiceProxy proxy = new CtiHookServiceProxy(this);
            proxy.Subscribe();
            return proxy;
        }

        /// <summary>
        /// Helper must be set before Send: Send subscribes first, and the subscribe handler reads
        /// Helper to add the request to Trans, the list Dispose walks to unsubscribe pending
        /// requests.
        /// </summary>
        public void Request(CtiMessage msg)
        {
            CtiRequestGeneric req = new CtiRequestGeneric(msg);
            req.Helper = this;
            req.Send();
        }
        public void Request(CtiMessage msg, CtiMsgHandler onAnswer)
        {
            CtiRequestGeneric req = new CtiRequestGeneric(msg, onAnswer);
            req.Helper = this;
            req.Send();
        }
        public void GetObjectState(CtiObjectType objType, int objId, CtiGetObjectState.AnswerHandler onAnswer)
        {
            CtiGetObjectState req = new CtiGetObjectState(objType, objId, onAnswer);
            req.Helper = this;
            req.Send();
        }
        public void GetGlobalState(List<CtiObject> objs, CtiGetGlobalState.AnswerHandler onAnswer)
        {
            CtiGetGlobalState req = new CtiGetGlobalState(objs, onAnswer);
            req.Helper = this;
            req.Send();
        }
        public void GetTextMsgs(int userId, CtiGetMsg.AnswerHandler onAnswer)
        {
            CtiGetMsg req = new CtiGetMsg(userId, onAnswer);
            req.Helper = this;
            req.Send();
        }
        public void GetTextMsgs(int userId, int fromMsgId, CtiGetMsg.AnswerHandler onAnswer)
        {
            CtiGetMsg req = new CtiGetMsg(userId, fromMsgId, onAnswer);
            req.Helper = this;
            req.Send();
        }



        /// <summary>
        /// Pending transactions are unsubscribed before the container is disposed, and only when
        /// disposing is true, not on the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeTrans();                
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
