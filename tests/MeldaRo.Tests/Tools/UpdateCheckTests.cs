using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Tools
{
    // The update check of the about panel's UpdateDialog (job A4): UpdateHelper asks the update server that the user
    // setting names, here a server of the test on this machine, and downloads the offered setup.
    public class UpdateCheckTests
    {
        [Fact]
        public async Task ANewerProgramVersionOnTheServerIsOfferedWithItsDownloadWhichIsFetched()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            string server = string.Format("http://127.0.0.1:{0}/", port);
            string setup = server + (Environment.Is64BitOperatingSystem ? "setup64.exe" : "setup32.exe");

            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(server);
                listener.Start();
                Task serving = Task.Run(() =>
                {
                    for (var i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string body = context.Request.Url.AbsolutePath == "/update.xml"
                            ? "<meldaRo><ProgramVersion>99.1.0.0</ProgramVersion><Changelog>" + server + "changes.html</Changelog>" +
                              "<Linkx64>" + server + "setup64.exe</Linkx64><Linkx86>" + server + "setup32.exe</Linkx86></meldaRo>"
                            : "SETUP " + context.Request.Url.AbsolutePath;
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });

                // The server's address is the user setting read from the registry; the test sets it the same way.
                typeof(UserConfiguration).GetField("myUpdateServerURL", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(UserConfiguration.Instance, server + "update.xml");

                using (var helper = new UpdateHelper())
                {
                    var received = new TaskCompletionSource<UpdateInformationReceivedEventArgs>();
                    helper.UpdateInformationsReceived += (s, e) => received.TrySetResult(e);
                    helper.CheckForUpdatesAsync();
                    UpdateInformationReceivedEventArgs update = await received.Task;

                    Assert.True(string.IsNullOrEmpty(update.Error), update.Error);
                    Assert.True(update.NewVersionAvailable);
                    Assert.False(update.IsHelpUpdate);
                    Assert.Equal("99.1.0.0", update.Version);
                    Assert.Equal(setup, update.DownloadURL);
                    Assert.Equal(server + "changes.html", update.ChangeLogLink);

                    string target = Path.GetTempFileName();
                    try
                    {
                        var downloaded = new TaskCompletionSource<DownloadCompletedEventArgs>();
                        helper.FileDownloadCompleted += (s, e) => downloaded.TrySetResult(e);
                        helper.DownloadFileAsync(update.DownloadURL, target);
                        DownloadCompletedEventArgs done = await downloaded.Task;
                        Assert.True(done.IsDownloadCompleted, done.ErrorText);
                        Assert.Equal("SETUP " + new Uri(setup).AbsolutePath, File.ReadAllText(target));
                    }
                    finally
                    {
                        File.Delete(target);
                    }
                }
                await serving;
            }
        }
    }
}
