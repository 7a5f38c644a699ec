/*
 * Checks a configured update server for newer program or help versions and downloads update files,
 * reporting results through events rather than return values. CheckForUpdatesAsync fetches an XML
 * document with a meldaRo root, and StringDownloadCompleted compares its versions with the running
 * assembly and the stored help version before raising UpdateInformationsReceived with arguments
 * built from that XML. DownloadFileAsync saves a file and raises FileDownloadCompleted with the
 * target path or the error text. Both operations share one WebClient field, built with the
 * configured proxy, which the completion handlers clear and Dispose cancels.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using NLog;

namespace MeldaRo.Tools
{
    public class UpdateHelper : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private string _strDownloadLink = string.Empty;
        private string _strLinkToDownload = string.Empty;
        private string _strFileToDownloadTo = string.Empty;
        /// <summary>
        /// Holds only the most recently started client, so starting another check or download
        /// replaces the reference and Dispose reaches only that one.
        /// </summary>
        private WebClient _objWebClient = null;
        public delegate void UpdateDownloadProgress(int iDownloadedPercentage);

        public event EventHandler<UpdateInformationReceivedEventArgs> UpdateInformationsReceived;
        public event EventHandler<DownloadCompletedEventArgs> FileDownloadCompleted;

        /// <summary>
        /// Element names the update XML must use, read both in StringDownloadCompleted and in
        /// UpdateInformationReceivedEventArgs.
        /// </summary>
        public const string ROOT_KEY = "meldaRo";
        public const string PROGRAM_VERSION_KEY = "ProgramVersion";
        public const string HELP_VERSION_KEY = "HelpVersion";
        public const string LINK_TO_HELP = "LinkToHelp";
        public const string X64_KEY = "Linkx64";
        public const string X86_KEY = "Linkx86";
        public const string CHANGELOG_KEY = "Changelog";

        #region IDisposable Members

        /// <summary>
        /// Cancels and disposes a request still in flight; once a completion handler has run, the
        /// field is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (_objWebClient != null)
            {
                _objWebClient.CancelAsync();
                _objWebClient.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Request current version from the updater service. This method runs async. 
        /// This method fires an event if any updates are available.
        /// </summary>
        public void CheckForUpdatesAsync()
        {
            // The handler is attached before the request starts. The URL comes from
            // UserConfiguration, and a malformed one throws from the Uri constructor on the
            // calling thread.
            _objWebClient = CreateWebClient();
            _objWebClient.DownloadStringCompleted += StringDownloadCompleted;
            _objWebClient.DownloadStringAsync(new Uri(UserConfiguration.Instance.UpdateServerURL));
        }

        public void DownloadFileAsync(string strDownloadURL, string strTargetFile,
                                      UpdateDownloadProgress objDelegate = null)
        {
            // Kept in fields because the completion handler needs them for its log message and its
            // result.
            _strFileToDownloadTo = strTargetFile;
            _strLinkToDownload = strDownloadURL;

            _objWebClient = CreateWebClient();

            if (objDelegate != null)
            {
                // Wired only when a delegate is given, and it passes on just ProgressPercentage.
                _objWebClient.DownloadProgressChanged += (s, e) => objDelegate.Invoke(e.ProgressPercentage);
            }
            _objWebClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
            _objWebClient.DownloadFileAsync(new Uri(strDownloadURL), strTargetFile);
        }

        private WebClient CreateWebClient()
        {
            var objWebClient = new WebClient();
            if (UserConfiguration.Instance.ProxyConfiguration != null)
            {
                objWebClient.Proxy = UserConfiguration.Instance.ProxyConfiguration;
            }
            return objWebClient;
        }

        private void StringDownloadCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Cleared first so a Dispose call after completion does not act on this finished
            // client.
            _objWebClient = null;

            var strError = string.Empty;

            if (e.Error == null)
            {
                // Stamped as soon as the server answers, even if the content later fails to parse.
                UserConfiguration.Instance.LastCheckedForUpdates = DateTime.Now;
                Logger.Info("Update File received: {0}", e.Result);
                try
                {
                    // If the root or the ProgramVersion element is missing, no event is raised at
                    // all, not even an error event.
                    var xmlContent = XDocument.Parse(e.Result).Element(ROOT_KEY);
                    if (xmlContent != null)
                    {
                        var objElement = xmlContent.Element(PROGRAM_VERSION_KEY);

                        if (objElement != null)
                        {
                            var strVersion = objElement.Value;

                            var localVersion = Assembly.GetExecutingAssembly().GetName().Version;
                            var remoteVersion = Version.Parse(strVersion);
                            Logger.Info("Local version: {0}  Remote version: {1}", localVersion, remoteVersion);
                            if (localVersion < remoteVersion)
                            {
                                UpdateInformationsReceived?.Invoke(this,
                                    new UpdateInformationReceivedEventArgs(true, false, xmlContent));
                            }
                            else
                            {
                                // The help version is compared only when the program is current.
                                // Without a HelpVersion element no event is raised.
                                var helpVersionElement = xmlContent.Element(HELP_VERSION_KEY);
                                if (helpVersionElement != null)
                                {
                                    var objRemoteVersion = Version.Parse(helpVersionElement.Value);

                                    // The stored help version must also parse. If it is malformed,
                                    // the exception falls into the catch below and becomes an
                                    // error event.
                                    if (Version.Parse(UserConfiguration.Instance.HelpVersion) < objRemoteVersion)
                                    {
                                        UpdateInformationsReceived?.Invoke(this,
                                            new UpdateInformationReceivedEventArgs(true, true, xmlContent));
                                    }
                                    else
                                    {
                                        UpdateInformationsReceived?.Invoke(this,
                                            new UpdateInformationReceivedEventArgs(false, false, xmlContent));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                    // Failures to parse the XML or either version string end up here and are
                    // reported through the error event below.
                    Logger.Error("Checking for updated failed with message: {0}", objEx.Message);
                    strError = objEx.Message;
                }
            }

                // Problem on the server side
            else
            {
                Logger.Error("Update service returned a error. Original message was: {0}", e.Error.Message);
                strError = e.Error.Message;
            }

            // Both failure paths share this single error event, while a successful check has
            // already raised its own event above.
            if (!string.IsNullOrEmpty(strError) && UpdateInformationsReceived != null)
            {
                UpdateInformationsReceived(this, new UpdateInformationReceivedEventArgs(strError));
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _objWebClient = null;

            // On failure, the event carries false, an empty path and the error message. On
            // success, it carries the target path that was given to DownloadFileAsync.
            if (e.Error != null)
            {
                Logger.Error(string.Format("Download of file {0} failed with message {1}", _strLinkToDownload,
                    e.Error.Message));
                FileDownloadCompleted?.Invoke(this, new DownloadCompletedEventArgs(false, string.Empty, e.Error.Message));
                return;
            }
            FileDownloadCompleted?.Invoke(this, new DownloadCompletedEventArgs(true, _strFileToDownloadTo));
        }
    }

    //-----------------------------------------------------------------------------------------------------------------------
    public class UpdateInformationReceivedEventArgs : EventArgs
    {
        public bool NewVersionAvailable { get; private set; }
        public bool IsHelpUpdate { get; private set; }
        public string DownloadURL { get; private set; }
        public string Version { get; private set; }
        public string ChangeLogLink { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Reads the changelog link, download URL and version from the XML the handler received.
        /// The download link comes from the bitness-specific key for a program update and from
        /// LinkToHelp for a help update, and DownloadURL stays null when no update is available.
        /// </summary>
        public UpdateInformationReceivedEventArgs(bool newVersionAvailable, bool isHelpUpdate, XElement xmlContent)
        {
            NewVersionAvailable = newVersionAvailable;
            IsHelpUpdate = isHelpUpdate;
            if (xmlContent != null)
            {
                var changelogElement = xmlContent.Element(UpdateHelper.CHANGELOG_KEY);
                ChangeLogLink = changelogElement != null ? changelogElement.Value : string.Empty;

                if (newVersionAvailable && !isHelpUpdate)
                {
                    var downloadLinkKey = Environment.Is64BitOperatingSystem ? UpdateHelper.X64_KEY : UpdateHelper.X86_KEY;
                    var downloadURLElement = xmlContent.Element(downloadLinkKey);
                    if (downloadURLElement != null)
                    {
                        DownloadURL = downloadURLElement.Value;
                    }
                }
                else if (newVersionAvailable & isHelpUpdate)
                {
                    var downloadURLElement = xmlContent.Element(UpdateHelper.LINK_TO_HELP);
                    if (downloadURLElement != null)
                    {
                        DownloadURL = downloadURLElement.Value;
                    }
                }

                // When no update is available, isHelpUpdate is false, so this reports the remote
                // program version.
                var versionKey = isHelpUpdate ? UpdateHelper.HELP_VERSION_KEY : UpdateHelper.PROGRAM_VERSION_KEY;
                var versionElement = xmlContent.Element(versionKey);
                if (versionElement != null)
                {
                    Version = versionElement.Value;
                }

                // Error is set only when XML was given; with a null element, every string property
                // stays null.
                Error = string.Empty;
            }
        }

        /// <summary>
        /// In this error form, Error is the only string property set and NewVersionAvailable is
        /// false.
        /// </summary>
        public UpdateInformationReceivedEventArgs(string strErrorText)
        {
            NewVersionAvailable = false;
            Error = strErrorText;
        }
    }

    //-----------------------------------------------------------------------------------------------------------------------
    public class DownloadCompletedEventArgs : EventArgs
    {
        public string AbsoluteFilePath { get; private set; }
        public string ErrorText { get; private set; }
        public bool IsDownloadCompleted { get; private set; }

        /// <summary>
        /// The defaults let the failure path omit the path and the success path omit the error, and
        /// both become empty strings.
        /// </summary>
        public DownloadCompletedEventArgs(bool bDownloadcompleted, string strLinkToDownloadedFile = "",
                                          string strErrorText = "")
        {
            IsDownloadCompleted = bDownloadcompleted;
            AbsoluteFilePath = strLinkToDownloadedFile;
            ErrorText = strErrorText;
        }
    }
}
