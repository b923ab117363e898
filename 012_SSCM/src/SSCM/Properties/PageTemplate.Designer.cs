namespace SSCM.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // StronglyTypedResourceBuilder automatically generated this class
    // with the StronglyTypedResourceBuilder class.
    // To add or remove a member, edit your .ResX file then rerun StronglyTypedResourceBuilder
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PageTemplate {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PageTemplate() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SSCM.Properties.PageTemplate", typeof(PageTemplate).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master page name.
        /// </summary>
        internal static string DefaultPageName {
            get {
                return ResourceManager.GetString("DefaultPageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;!DOCTYPE html&gt;
        ///
        ///&lt;html lang=&quot;en&quot;&gt;
        ///&lt;head&gt;
        ///    &lt;meta charset=&quot;utf-8&quot;&gt;
        ///    &lt;title&gt;$SSCM_HOME_TITLE$&lt;/title&gt;
        ///    &lt;link rel=&quot;stylesheet&quot; href=&quot;SSCM_DownloadpageStyle.css&quot;&gt;
        ///    &lt;script src=&quot;SSCM_DownloadpageScript.js&quot;&gt;&lt;/script&gt;
        ///    &lt;script type=&quot;text/javascript&quot;&gt;
        ///        function openFile(myUrl, myIsArchive) {
        ///            if (myIsArchive) {
        ///                var form = document.createElement(&apos;form&apos;);
        ///                form.method = &apos;get&apos;;
        ///                form.action = myUrl;
        ///                document.body.appendChild(form);
        ///                form.submit();
        ///            } else {
        ///                window.location.href = &apos;#&apos; + encodeURIComponent(myUrl);
        ///            }
        ///        }
        ///    &lt;/script&gt;
        ///    &lt;script type=&quot;text/javascript&quot;&gt;
        ///        $SSCM_DOWNLOADPAGE_ON_LOAD_S [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string DownloadpageTemplate {
            get {
                return ResourceManager.GetString("DownloadpageTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        &lt;option value=&quot;$SSCM_DOWNLOADPAGE_VERSION_VALUE$&quot;&gt;$SSCM_DOWNLOADPAGE_VERSION_NAME$&lt;/option&gt;.
        /// </summary>
        internal static string DownloadpageTemplateDefaultVersionOption {
            get {
                return ResourceManager.GetString("DownloadpageTemplateDefaultVersionOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        &lt;option value=&quot;$SSCM_DOWNLOADPAGE_VERSION_VALUE$&quot; selected&gt;$SSCM_DOWNLOADPAGE_VERSION_NAME$&lt;/option&gt;.
        /// </summary>
        internal static string DownloadpageTemplateDefaultVersionOptionSelected {
            get {
                return ResourceManager.GetString("DownloadpageTemplateDefaultVersionOptionSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                [&quot;$SSCM_DOWNLOADPAGE_VERSION_VALUE$&quot;, &quot;$SSCM_DOWNLOADPAGE_VERSION_NAME$&quot;, [$SSCM_DOWNLOADPAGE_GROUPS$]],.
        /// </summary>
        internal static string DownloadpageTemplateDefaultVersionScript {
            get {
                return ResourceManager.GetString("DownloadpageTemplateDefaultVersionScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to            &lt;h3 class=&quot;version&quot;&gt;$SSCM_LOCALIZED_VERSION$:&lt;/h3&gt;
        ///            &lt;select id=&quot;aVersions&quot; size=&quot;1&quot;&gt;
        ///$SSCM_DOWNLOADPAGE_VERSIONS_OPTIONS$
        ///            &lt;/select&gt;.
        /// </summary>
        internal static string DownloadpageTemplateDefaultVersionSelect {
            get {
                return ResourceManager.GetString("DownloadpageTemplateDefaultVersionSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                        &lt;li class=&quot;item&quot;&gt;
        ///                            &lt;div class=&quot;checkbox-wrapper-19&quot;&gt;
        ///                                &lt;input type=&quot;checkbox&quot; class=&quot;checkbox__input&quot;
        ///                                        id=&quot;$SSCM_DOWNLOADPAGE_ELEMENT_ID$&quot;
        ///                                        data-filename=&quot;$SSCM_DOWNLOADPAGE_ELEMENT_FILENAME$&quot;
        ///                                        data-language=&quot;$SSCM_DOWNLOADPAGE_GROUP_LANGUAGE$&quot;
        ///                                        data-version=&quot;$SSCM_DOWNLOADPAGE_GROUP_VERSION$&quot;
        ///                                        data-page=&quot;$SSCM_DOWNLOADPAGE_GROUP_PAGE$&quot;
        ///                                        onclick=&quot;openFile(&apos;SSCM_DownloadPages/$SSCM_DOWNLOADPAGE_GROUP_PAGE$/$SSCM_DOWNLOADPAGE_GROUP_LANGUAGE$/$SSCM_DOWNLOADPAGE_GROUP_VERSION$/$SSCM_DOWNLOADPAGE_ELEMENT_FILENAME$ [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string DownloadpageTemplateElement {
            get {
                return ResourceManager.GetString("DownloadpageTemplateElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                    &lt;ul class=&quot;mylist&quot;&gt;
        ///$SSCM_DOWNLOADPAGE_BODY$
        ///                    &lt;/ul&gt;.
        /// </summary>
        internal static string DownloadpageTemplateGroup {
            get {
                return ResourceManager.GetString("DownloadpageTemplateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        [&quot;$SSCM_DOWNLOADPAGE_GROUP_VERSION$&quot;, $SSCM_DOWNLOADPAGE_GROUP_VERSION_IS_DEFAULT$, &quot;$SSCM_DOWNLOADPAGE_GROUP_LANGUAGE$&quot;, $SSCM_DOWNLOADPAGE_GROUP_LANGUAGE_IS_DEFAULT$, &quot;$SSCM_DOWNLOADPAGE_GROUP_PAGE$&quot;],.
        /// </summary>
        internal static string DownloadpageTemplateGroupDefault {
            get {
                return ResourceManager.GetString("DownloadpageTemplateGroupDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to            &lt;info&gt;$SSCM_DOWNLOADPAGE_GROUP_DESCRIPTION$&lt;/info&gt;.
        /// </summary>
        internal static string DownloadpageTemplateGroupDescription {
            get {
                return ResourceManager.GetString("DownloadpageTemplateGroupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                &lt;option value=&quot;$SSCM_DOWNLOADPAGE_LANGUAGE_VALUE$&quot;&gt;$SSCM_DOWNLOADPAGE_LANGUAGE_NAME$&lt;/option&gt;.
        /// </summary>
        internal static string DownloadpageTemplateLanguageOption {
            get {
                return ResourceManager.GetString("DownloadpageTemplateLanguageOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                &lt;option value=&quot;$SSCM_DOWNLOADPAGE_LANGUAGE_VALUE$&quot; selected&gt;$SSCM_DOWNLOADPAGE_LANGUAGE_NAME$&lt;/option&gt;.
        /// </summary>
        internal static string DownloadpageTemplateLanguageOptionDefault {
            get {
                return ResourceManager.GetString("DownloadpageTemplateLanguageOptionDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to            &lt;h3 class=&quot;language&quot;&gt;$SSCM_LOCALIZED_LANGUAGE_SELECTION$:&lt;/h3&gt;
        ///            &lt;select id=&quot;aLanguages&quot; onchange=&quot;languageChanged()&quot; size=&quot;1&quot;&gt;
        ///$SSCM_DOWNLOADPAGE_LANGUAGES_OPTIONS$                         
        ///            &lt;/select&gt;.
        /// </summary>
        internal static string DownloadpageTemplateLanguageSelection {
            get {
                return ResourceManager.GetString("DownloadpageTemplateLanguageSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to $SSCM_LOCALIZED_NO_FEATURES$.
        /// </summary>
        internal static string DownloadpageTemplateNoFeaturesAvailable {
            get {
                return ResourceManager.GetString("DownloadpageTemplateNoFeaturesAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        window.onload = function () {
        ///$SSCM_DOWNLOADPAGE_VERSION_SCRIPTS$        ]
        ///
        ///        loadRadioButtons();
        ///        versionChanged();
        ///        textURL();
        ///    };.
        /// </summary>
        internal static string DownloadpageTemplateOnLoadScript {
            get {
                return ResourceManager.GetString("DownloadpageTemplateOnLoadScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to                [&quot;$SSCM_DOWNLOADPAGE_GROUP_VERSION$&quot;, &quot;$SSCM_LOCALIZED_LANGUAGE$&quot;, &quot;$SSCM_DOWNLOADPAGE_GROUP_LANGUAGE$&quot;, &quot;$SSCM_DOWNLOADPAGE_GROUP_PAGE$&quot;],.
        /// </summary>
        internal static string DownloadpageTemplateVersion {
            get {
                return ResourceManager.GetString("DownloadpageTemplateVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to            &lt;option value=&quot;$SSCM_DOWNLOADPAGE_VERSION_VALUE$&quot;&gt;$SSCM_DOWNLOADPAGE_VERSION_NAME$&lt;/option&gt;.
        /// </summary>
        internal static string DownloadpageTemplateVersionDefault {
            get {
                return ResourceManager.GetString("DownloadpageTemplateVersionDefault", resourceCulture);
            }
        }
    }
}
