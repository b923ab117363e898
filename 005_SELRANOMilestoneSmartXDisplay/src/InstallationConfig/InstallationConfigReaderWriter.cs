/*
 * Reads and writes the port attribute of videowall/installerconfiguration/instanceconfiguration in
 * Configuration/installerconfiguration.xml under the application's startup folder. Each method
 * loads the file afresh on every call, and the two share no state.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace SELRANO.Milestone.SmartXDisplay.InstallationConfig
{
    public class InstallationConfigReaderWriter
    {
        /// <summary>
        /// Any failure while loading the file, finding the node or saving is caught and discarded,
        /// so the caller gets no sign of it.
        /// </summary>
        public static void setCommandPort(int port)
        {

            //save to document file
            String fileName = System.Windows.Forms.Application.StartupPath + "/Configuration/installerconfiguration.xml";
            XmlDocument installConfigFile = new XmlDocument();
            try
            {
                installConfigFile.Load(fileName);
                installConfigFile.SelectSingleNode("videowall").SelectSingleNode("installerconfiguration").
                    SelectSingleNode("instanceconfiguration").Attributes["port"].InnerText = port.ToString();
                installConfigFile.Save(fileName);
            }
            catch (Exception exception)
            {
            }

        }

        /// <summary>
        /// Returns -1 when the file cannot be loaded, the node path is missing or the port text
        /// does not parse as an int, so callers have to check for that value.
        /// </summary>
        public static int getCommandPort()
        {

            String fileName = System.Windows.Forms.Application.StartupPath + "/Configuration/installerconfiguration.xml";
            XmlDocument installConfigFile = new XmlDocument();
            try
            {
                installConfigFile.Load(fileName);

                return Int32.Parse(installConfigFile.SelectSingleNode("videowall").SelectSingleNode("installerconfiguration").
                    SelectSingleNode("instanceconfiguration").Attributes["port"].InnerText);
            }
            catch (Exception exception)
            {
            }
            return -1;
        }
    }
}
