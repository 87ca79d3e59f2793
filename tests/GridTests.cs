/*
 * Runs end-to-end tests of the grid page and its web part against a live server. ServeFixture
 * writes a seven-item employee list into a new temporary folder, starts ./serve with PORT and
 * SHAREPOINT_LISTS set, and polls MyPage.aspx until it answers; xUnit shares that one fixture
 * across all GridTests. Tests replay postbacks through Post, which carries the page's __VIEWSTATE
 * and __EVENTVALIDATION forward, and read results back by regex: Ids gives the Title cells in row
 * order and SelectedEmails the label text. Tests that change the list file or move the template
 * restore it in finally, because later tests use the same server and files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace GridViewControl.Tests
{
    /// <summary>
    /// Starts ./serve on a free port over a list of its own, and ends it afterwards.
    /// </summary>
    public class ServeFixture : IDisposable
    {
        /// <summary>
        /// Four directory levels above the test output folder; ./serve and the template path are
        /// resolved against it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        public readonly HttpClient Client;
        public readonly string List;
        private readonly Process serve;

        public ServeFixture()
        {
            string lists = Directory.CreateTempSubdirectory().FullName;
            List = Path.Combine(lists, "EmployeeList.xml");
            // Out of Title order; E4 lacks EmployeeDesignation.
            File.WriteAllText(List, "<EmployeeList>" + string.Concat(
                new[] { "E3 Zoe", "E7 Ida", "E1 Mona", "E6 Bo", "E2 Kai", "E5 Lee", "E4 Ann" }.Select(item =>
                {
                    string[] parts = item.Split(' ');
                    // An empty string leaves the attribute out entirely, so E4's field reads as
                    // null rather than as an empty value.
                    string designation = parts[0] == "E4" ? "" : " EmployeeDesignation=\"Dev\"";
                    return $"<Item Title=\"{parts[0]}\" EmployeeName=\"{parts[1]}\"{designation} EmployeeEmail=\"{parts[0].ToLower()}@x.test\"/>";
                })) + "</EmployeeList>");
            // Binding port 0 lets the OS pick a free port; the listener is stopped again so that
            // serve can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Root, "serve"));
            start.Environment["PORT"] = port.ToString();
            start.Environment["SHAREPOINT_LISTS"] = lists;
            serve = Process.Start(start);
            Client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            // Polls once a second for up to five minutes; while the server is starting, connection
            // failures surface from .Result as AggregateException and are ignored.
            for (DateTime end = DateTime.Now.AddMinutes(5); ; Thread.Sleep(1000))
            {
                try
                {
                    if (Client.GetAsync("GridViewControl/MyPage.aspx").Result.IsSuccessStatusCode)
                        break;
                }
                catch (AggregateException)
                {
                }
                // Stops early if serve has exited instead of waiting out the full five minutes.
                if (serve.HasExited || DateTime.Now > end)
                    throw new TimeoutException("./serve did not answer");
            }
        }

        public void Dispose()
        {
            // Kill(true) ends serve together with any processes it started.
            serve.Kill(true);
        }
    }

    public class GridTests : IClassFixture<ServeFixture>
    {
        private const string MyPage = "GridViewControl/MyPage.aspx";
        /// <summary>
        /// The grid's unique name inside the page's user control; it serves as __EVENTTARGET and as
        /// the prefix of the row checkbox names.
        /// </summary>
        private const string Grid = "GridViewUserControl1$gvMail";
        private readonly HttpClient client;
        private readonly string list;

        public GridTests(ServeFixture fixture)
        {
            client = fixture.Client;
            list = fixture.List;
        }

        private string Get(string path)
        {
            return client.GetStringAsync(path).Result;
        }

        // Posts the page back as a browser does: its hidden state fields, and the given ones.
        private string Post(string path, string page, params string[] fields)
        {
            // Matches only hidden fields whose attributes come in name, id, value order; a field
            // rendered any other way would be left out of the post.
            List<KeyValuePair<string, string>> form = Regex.Matches(page, "name=\"(__VIEWSTATE|__EVENTVALIDATION)\" id=\"\\w+\" value=\"([^\"]*)\"")
                .Select(m => KeyValuePair.Create(m.Groups[1].Value, m.Groups[2].Value)).ToList();
            // Fields come as name/value pairs, so an odd count throws on the last name.
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(KeyValuePair.Create(fields[i], fields[i + 1]));
            HttpResponseMessage response = client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        private string Event(string page, string argument)
        {
            // Imitates a script postback from the grid; arguments such as Page$2 or
            // Sort$EmployeeName are GridView pager and sort commands.
            return Post(MyPage, page, "__EVENTTARGET", Grid, "__EVENTARGUMENT", argument);
        }

        private static string Ids(string page)
        {
            // Only cells holding E and one digit match, so for example the first page yields
            // E1,E2,E3,E4,E5.
            return string.Join(",", Regex.Matches(page, "<td>(E\\d)</td>").Select(m => m.Groups[1].Value));
        }

        private static string SelectedEmails(string page)
        {
            return Regex.Match(page, "lblSelectedEmails\">([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void FirstRequestShowsFirstPageSortedByTitle()
        {
            string page = Get(MyPage);
            // The page holds five rows sorted by Title, even though the file starts with E3 and
            // E7.
            Assert.Equal("E1,E2,E3,E4,E5", Ids(page));
            // E4's missing designation renders as &nbsp; in its cell.
            Assert.Contains("<td>E4</td><td>Ann</td><td>&nbsp;</td><td><span", page);
        }

        [Fact]
        public void ListIsNotShownToUserWithoutReadRights()
        {
            string text = File.ReadAllText(list);
            // The list names only alice as a reader, so the server's identity is refused.
            File.WriteAllText(list, text.Replace("<EmployeeList>", "<EmployeeList Readers=\"alice\">"));
            try
            {
                HttpResponseMessage response = client.GetAsync(MyPage).Result;
                Assert.False(response.IsSuccessStatusCode);
                Assert.Equal("", Ids(response.Content.ReadAsStringAsync().Result));
                // The web part page shows no rows either.
                Assert.Equal("", Ids(Get("default.aspx")));
            }
            finally
            {
                File.WriteAllText(list, text);
            }
        }

        [Fact]
        public void PagerShowsNextPageInLastSort()
        {
            Assert.Equal("E6,E7", Ids(Event(Get(MyPage), "Page$2")));
            // Names ascending run Ann, Bo, Ida, Kai, Lee on page one, then Mona (E1) and Zoe (E3),
            // so paging keeps the last sort.
            Assert.Equal("E1,E3", Ids(Event(Event(Get(MyPage), "Sort$EmployeeName"), "Page$2")));
        }

        [Fact]
        public void HeaderSortsAscending()
        {
            // Ann E4, Bo E6, Ida E7, Kai E2, Lee E5.
            Assert.Equal("E4,E6,E7,E2,E5", Ids(Event(Get(MyPage), "Sort$EmployeeName")));
        }

        [Fact]
        public void SameHeaderTwiceSortsDescendingAndAnotherStartsAscending()
        {
            string page = Event(Event(Get(MyPage), "Sort$EmployeeName"), "Sort$EmployeeName");
            // A second click on the same header reverses the order: Zoe E3, Mona E1, Lee E5, Kai
            // E2, Ida E7.
            Assert.Equal("E3,E1,E5,E2,E7", Ids(page));
            Assert.Equal("E1,E2,E3,E4,E5", Ids(Event(page, "Sort$Title")));
        }

        [Fact]
        public void SelectEmailsShowsTickedRowsAndNoTickKeepsTheLabel()
        {
            // ctl02 and ctl04 are the first and third data rows, E1 and E3, because ctl01 is the
            // header row.
            string page = Post(MyPage, Get(MyPage), Grid + "$ctl02$chkRow", "on", Grid + "$ctl04$chkRow", "on",
                "GridViewUserControl1$btnSelectIds", "Select Emails");
            Assert.Equal("Selected Emails are: e1@x.test,e3@x.test", SelectedEmails(page));
            // Posting with no box ticked leaves the earlier label text in place.
            page = Post(MyPage, page, "GridViewUserControl1$btnSelectIds", "Select Emails");
            Assert.Equal("Selected Emails are: e1@x.test,e3@x.test", SelectedEmails(page));
        }

        [Fact]
        public void WebPartShowsTheGridAndAnswersPostBacks()
        {
            string page = Get("default.aspx");
            Assert.Equal("E1,E2,E3,E4,E5", Ids(page));
            // Inside the web part the grid sits under part$ctl00, and rows ctl02 and ctl03 are E1
            // and E2.
            page = Post("default.aspx", page, "part$ctl00$gvMail$ctl02$chkRow", "on", "part$ctl00$gvMail$ctl03$chkRow", "on",
                "part$ctl00$btnSelectIds", "Select Emails");
            Assert.Equal("Selected Emails are: e1@x.test,e2@x.test", SelectedEmails(page));
        }

        [Fact]
        public void WebPartRendersEmptyWithoutTheTemplate()
        {
            string template = Path.Combine(ServeFixture.Root, "stubs/sharepoint-site/_controltemplates/GridViewUserControl.ascx");
            // The template is moved back in finally so that later tests still find it.
            File.Move(template, template + ".away");
            try
            {
                // The server learns of the move from its file watcher.
                Thread.Sleep(1000);
                HttpResponseMessage response = client.GetAsync("default.aspx").Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.DoesNotContain("gvMail", response.Content.ReadAsStringAsync().Result);
            }
            finally
            {
                File.Move(template + ".away", template);
            }
        }
    }
}
