/*
 * Parses a version 1.0 interface reply. The root's "result" child must exist, and only the exact
 * text "success" counts as success. On success, commandid and path are read only when exactly one
 * such node exists; otherwise they stay null. On failure, errorcode must parse as an integer and
 * errordescription must be present, or the constructor throws.
 */
using System.Xml;
using SSCM.Interface;

namespace SSCM
{
    public class Interface1_0_Response : ISSCMResult1_0
    {
        /// <summary>
        /// Stays -1 on success, because only the failure branch assigns it.
        /// </summary>
        private readonly int m_ErrorCode = -1;
        private readonly string m_ErrorDescription;

        private bool m_Success;
        private string m_CommandId;
        private string m_Path;

        public Interface1_0_Response(XmlDocument xml)
        {
            string value = xml.DocumentElement.SelectSingleNode("result").InnerText;
            m_Success = value == "success";

            if (m_Success)
            {
                XmlNodeList list = xml.DocumentElement.SelectNodes("commandid");
                if (list.Count == 1)
                    m_CommandId = list[0].InnerText;

                list = xml.DocumentElement.SelectNodes("path");
                if (list.Count == 1)
                    m_Path = list[0].InnerText;
            }
            else
            {
                m_ErrorCode = int.Parse(xml.DocumentElement.SelectSingleNode("errorcode").InnerText);
                m_ErrorDescription = xml.DocumentElement.SelectSingleNode("errordescription").InnerText;
            }
        }

        public bool Success
        {
            get { return m_Success; }
        }

        public int ErrorCode
        {
            get { return m_ErrorCode; }
        }

        public string ErrorDescription
        {
            get { return m_ErrorDescription; }
        }

        public string CommandId
        {
            get { return m_CommandId; }
        }

        public string Path
        {
            get { return m_Path; }
        }
    }
}
