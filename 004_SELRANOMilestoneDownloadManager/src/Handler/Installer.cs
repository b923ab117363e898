/*
 * Registers files through the SSCM interface, driven by numbered XML argument files. The
 * constructor runs all of it: each pass loads args_N.xml into the instance fields and, only if
 * that load succeeded, asks the interface for a target folder, copies the source file there and
 * reports the result. The fields carry each read's values to the install step that follows it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SSCM.Interface;

namespace SELRANO.Milestone.DownloadManager.Handler
{
    class Installer
    {
        string argsfile = "args.xml";

        private string argGroup="";
        private string argProduct="";
        private string argLanguage="";
        private string argVersion="";
        private string argReferencedfile="";
        private string argSourcefiles="";
        private string argPluginconfiguration="";
        private bool argShowWithAllLanguages = true;
        private bool hasProductsToAdd = true;
        public Installer()
        {
            doReadAndLoad();
        }/*end constructor*/

        private void doReadAndLoad()
        {
            // Runs while the last read succeeded or i is below 20: with only args_1 to args_3
            // present, files 1–3 install, 4–19 fail to load and are skipped, and the loop ends
            // before 20.
            for(int i = 1; hasProductsToAdd || i < 20; i++)
            {
                argsfile = "args_"+i+".xml";
                readPropertiesFromXml();
                if(hasProductsToAdd)
                {
                    addApplication();
                }
            }
        }/*end doReadAndLoad()*/

        private void readPropertiesFromXml()
        {
            try
            {
                XmlDocument _xDoc = new XmlDocument();
                _xDoc.Load(argsfile);

                // A missing element makes InnerText throw on null, and a non-boolean flag makes
                // Boolean.Parse throw; either one reaches the catch, and fields assigned before
                // the failure keep their new values.
                argGroup = _xDoc.SelectSingleNode("args/group").InnerText;
                argProduct = _xDoc.SelectSingleNode("args/product").InnerText;
                argLanguage = _xDoc.SelectSingleNode("args/language").InnerText;
                argVersion = _xDoc.SelectSingleNode("args/version").InnerText;
				argReferencedfile = _xDoc.SelectSingleNode("args/referencedfile").InnerText;
				argSourcefiles = _xDoc.SelectSingleNode("args/sourcefiles").InnerText;
				argShowWithAllLanguages = Boolean.Parse(_xDoc.SelectSingleNode("args/showwithalllanguages").InnerText);
                XmlNode _xPluginconfiguration = _xDoc.SelectSingleNode("args/pluginconfiguration");
                hasProductsToAdd = true;
            }
            catch (Exception ex)
            {
                hasProductsToAdd = false;
            }
        }

        private void addApplication()
        {
            try
            {

                ISSCM_1_0 _SSCM = SSCM.Interface.Factory.Retrieve10Interface("BrateVik Download Manager Application Installer");
                // A null interface prints an error and skips only this file.
                if (_SSCM == null)
                {
                    System.Console.WriteLine("Internal error. Missing DLLs?");
                    return;
                }

                if (System.IO.File.Exists(argSourcefiles))
                {
                    SSCM.Interface.ISSCMResult1_0 _result;
                    IDictionary<string, string> _productHints = null;
                    IDictionary<string, string> _groupHints = null;
                    IDictionary<string, string> _oldFileMap = null;

                    // Only the file name is passed, and the hints go as null; a missing source
                    // file is skipped without a message.
                    _result = _SSCM.StartAddElement(System.IO.Path.GetFileName(argSourcefiles), "", argProduct, argGroup, argVersion, argLanguage, _productHints, _groupHints, _oldFileMap, argShowWithAllLanguages);
                    if(_result.Success)
                    {
                        // The folder is created if needed and the copy overwrites any existing
                        // file; any error here reports "failure" for the same command instead of
                        // "ok".
                        try
                        {
                            System.IO.Directory.CreateDirectory(_result.Path);
                            string _destFile = System.IO.Path.Combine(_result.Path, System.IO.Path.GetFileName(argSourcefiles));
                            System.IO.File.Copy(argSourcefiles, _destFile, true);
                            _result = _SSCM.ActionDone(_result.CommandId, "ok");
                        }catch (Exception ex2)
                        {
                            _result = _SSCM.ActionDone(_result.CommandId, "failure");
                        }
                    }
                    return;

                }



            }
            catch (Exception ex)
            {
                // Other exceptions show their stack trace and end this file's attempt, and the
                // loop moves on.
                System.Windows.Forms.MessageBox.Show(ex.StackTrace.ToString());
            }

        }/*end addApplication()*/

    }/*end class Installer*/
}
