/*
 * Static bridge to native XML transport functions. Init creates the Tid-to-transaction table and
 * initializes the native side, Send passes XML with a transaction id outward, and GetResult reads
 * the next native result and hands msg documents to the CtiTran registered under their Tid. Init
 * must run first, since Trans is null until then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using Wrapper;

namespace Wrapper
{
    public static class CtiWrapper
    {
        public enum Event
        {
            None = 0,
            Document = 1,
            Error = 2,
        }
        /// <summary>
        /// Sequential layout with Pack = 4 so Marshal.PtrToStructure can read the native result
        /// block field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct Result
        {
            public int Event;
            public String Message;
            public int Status;
            public UInt32 Tid;
        }
        public static Dictionary<UInt32, CtiTran> Trans { get; private set; }

        public static CtiMessage old_msg;


        public static void Init()
        {
            Trans = new Dictionary<UInt32, CtiTran>();
            ExternalEntryPoints.WXmlInit();
        }
        /// <summary>
        /// Silently drops the message once the wrapper has exited or when the mode is neither
        /// Online nor OfflineConnected.
        /// </summary>
        public static void Send(string xmlStr, UInt32 tid)
        {
            if (WrapperExternal.m_Exited)
                return;
            if ((WrapperMain.Mode != DbMode.Online) && (WrapperMain.Mode != DbMode.OfflineConnected))
                return;
            ExternalEntryPoints.WXmlSend(xmlStr, tid);
        }
        /// <summary>
        /// Does nothing unless bit WrapperMain.EventCti is set in ev.
        /// </summary>
        public static void GetResult(int ev)
        {
            if ((ev & WrapperMain.EventCti) == 0)
                return;
            Result result = (Result)Marshal.PtrToStructure(ExternalEntryPoints.WXmlGetResult(), typeof(Result));
            Event rcvd_event = (Event)(result.Event);
            if (rcvd_event == Event.Document)
            {
                CtiMessage msg = new CtiMessage(new StringReader(result.Message));
                XmlNode rootNode = msg.Doc.FirstChild;
                // FirstChild rather than DocumentElement is tested, so a document starting with an
                // XML declaration or comment is ignored.
                if (rootNode != null && rootNode is XmlElement)
                {
                    switch (rootNode.Name)
                    {
                        case "error":
                            // Errors from layer MSGB are ignored; any other error throws with the
                            // raw message text.
                            if (rootNode.Attributes["Layer"].Value != "MSGB")
                            {
                                throw new XmlException(result.Message);
                            }
                            break;
                        case "msg":
                            CtiTran trans;
                            XmlTextWriter file = new XmlTextWriter(new System.IO.StringWriter());
                            msg.Doc.WriteTo(file);
                            // Tid 0 or an unknown Tid means no transaction receives the message.
                            if (result.Tid != 0 && Trans.TryGetValue(result.Tid, out trans))
                                trans.MessageRcvd(msg);

                            break;
                        default:
                            break;
                    }
                }
            }
        }

    }

}
