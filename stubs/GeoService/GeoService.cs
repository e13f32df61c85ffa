// STAND-IN for the maker's geocoding web service (the real one cannot be had). It does the real work on
// the data it ships beside the exe: addresses.csv (reference addresses with coordinates), customers.csv
// (request volume per customer, kept in memory from the start) and update.json (update information,
// read on every request). Start: mono GeoService.exe [port]   (default port 8731, listens on localhost)
// API (values as query parameters, answers JSON):
//   POST /job/create?customer=&count=&type=HereOnline   -> {"JobId":"<guid>"}
//   GET  /geocode?customer=&job=&query=&language=       -> SearchResponse (HERE 6.2 shape), uses one request
//   POST /job/finish?job=                               -> {"JobId":"<guid>","Requests":n}
//   GET  /volume?customer=&type=HereOnline              -> {"Volume":n}
//   GET  /update                                        -> update.json: {"ServicePack":n,"DownloadUrl":"..."}
// Errors (plain text): 400 missing/invalid value, 402 volume used up, 403 unknown customer,
// 404 unknown job or path, 409 job already finished.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GeoService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            using (GeoServiceHost.Start(port, AppDomain.CurrentDomain.BaseDirectory))
            {
                Console.WriteLine($"GeoService (Stand-in) läuft auf http://localhost:{port}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    /// <summary>
    /// Starts the service in this process; disposing stops it.
    /// </summary>
    public static class GeoServiceHost
    {
        public static IDisposable Start(int port, string dataFolder)
        {
            return new Service(port, dataFolder);
        }
    }

    internal class Record
    {
        public string Street, HouseNumber, PostalCode, City, District;
        public double Latitude, Longitude;
    }

    internal class Job
    {
        public string Customer;
        public int Requests;
        public bool Finished;
    }

    internal class ServiceError : Exception
    {
        public int Status;

        public ServiceError(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    internal class Service : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly string m_Folder;
        private readonly List<Record> m_Records;
        private readonly Dictionary<string, int> m_Volumes;
        private readonly Dictionary<Guid, Job> m_Jobs = new Dictionary<Guid, Job>();

        public Service(int port, string dataFolder)
        {
            m_Folder = dataFolder;
            m_Records = ReadCsv("addresses.csv").Select(f => new Record
            {
                Street = f[0], HouseNumber = f[1], PostalCode = f[2], City = f[3], District = f[4],
                Latitude = double.Parse(f[5], CultureInfo.InvariantCulture), Longitude = double.Parse(f[6], CultureInfo.InvariantCulture)
            }).ToList();
            m_Volumes = ReadCsv("customers.csv").ToDictionary(f => f[0], f => int.Parse(f[1]), StringComparer.OrdinalIgnoreCase);
            m_Listener.Prefixes.Add($"http://localhost:{port}/");
            m_Listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private IEnumerable<string[]> ReadCsv(string file)
        {
            return File.ReadAllLines(Path.Combine(m_Folder, file), Encoding.UTF8).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split(';'));
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            string text, type = "application/json";
            try
            {
                string[] url = context.Request.RawUrl.Split(new[] { '?' }, 2);
                var query = (url.Length > 1 ? url[1] : "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(new[] { '=' }, 2))
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]).ToLowerInvariant(), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
                lock (m_Jobs)
                {
                    object answer = Dispatch(context.Request.HttpMethod + " " + url[0].Trim('/').ToLowerInvariant(), query);
                    text = answer as string ?? JsonConvert.SerializeObject(answer);
                }
            }
            catch (Exception ex)
            {
                status = ex is ServiceError error ? error.Status : 400;
                text = ex.Message;
                type = "text/plain";
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.ContentType = type + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client has gone
            }
        }

        private object Dispatch(string request, Dictionary<string, string> query)
        {
            string customer;
            Job job;
            switch (request)
            {
                case "POST job/create":
                    customer = Customer(query);
                    Type(query);
                    if (!int.TryParse(Value(query, "count"), out _))
                    {
                        throw new ServiceError(400, "Ungültige Anzahl");
                    }
                    if (m_Volumes[customer] <= 0)
                    {
                        throw new ServiceError(402, "Das Anfragevolumen des Kunden ist aufgebraucht.");
                    }
                    Guid id = Guid.NewGuid();
                    m_Jobs[id] = new Job { Customer = customer };
                    return new { JobId = id };
                case "GET geocode":
                    customer = Customer(query);
                    job = OpenJob(query);
                    if (!string.Equals(job.Customer, customer, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ServiceError(403, "Der Auftrag gehört einem anderen Kunden.");
                    }
                    string text = Value(query, "query");
                    if (m_Volumes[customer] <= 0)
                    {
                        throw new ServiceError(402, "Das Anfragevolumen des Kunden ist aufgebraucht.");
                    }
                    m_Volumes[customer]--;
                    job.Requests++;
                    query.TryGetValue("language", out string language);
                    return Geocode(text, language ?? "");
                case "POST job/finish":
                    job = OpenJob(query);
                    job.Finished = true;
                    return new { JobId = query["job"], Requests = job.Requests };
                case "GET volume":
                    customer = Customer(query);
                    Type(query);
                    return new { Volume = m_Volumes[customer] };
                case "GET update":
                    return File.ReadAllText(Path.Combine(m_Folder, "update.json"), Encoding.UTF8);
                default:
                    throw new ServiceError(404, "Unbekannte Anfrage: " + request);
            }
        }

        private static string Value(Dictionary<string, string> query, string name)
        {
            if (!query.TryGetValue(name, out string value) || value.Trim().Length == 0)
            {
                throw new ServiceError(400, $"Wert '{name}' fehlt");
            }
            return value.Trim();
        }

        private string Customer(Dictionary<string, string> query)
        {
            string customer = Value(query, "customer");
            if (!m_Volumes.ContainsKey(customer))
            {
                throw new ServiceError(403, "Unbekannter Kunde: " + customer);
            }
            return customer;
        }

        private static void Type(Dictionary<string, string> query)
        {
            string type = Value(query, "type");
            if (!string.Equals(type, "HereOnline", StringComparison.OrdinalIgnoreCase))
            {
                throw new ServiceError(400, "Unbekannter Geocoder: " + type);
            }
        }

        private Job OpenJob(Dictionary<string, string> query)
        {
            if (!Guid.TryParse(Value(query, "job"), out Guid id) || !m_Jobs.TryGetValue(id, out Job job))
            {
                throw new ServiceError(404, "Unbekannter Auftrag");
            }
            if (job.Finished)
            {
                throw new ServiceError(409, "Der Auftrag ist bereits abgeschlossen.");
            }
            return job;
        }

        /// <summary>
        /// Lower case, umlauts and ß spelled out, only letters and digits, "straße"/"str." as "str".
        /// </summary>
        private static string Norm(string s)
        {
            s = (s ?? "").ToLowerInvariant().Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss");
            return new string(s.Where(char.IsLetterOrDigit).ToArray()).Replace("strasse", "str");
        }

        /// <summary>
        /// Parses "street [number] [zip] [city ...]" and matches it against the reference addresses.
        /// </summary>
        private object Geocode(string text, string language)
        {
            string[] tokens = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int zipAt = Array.FindIndex(tokens, 1, t => t.Length == 5 && t.All(char.IsDigit));
            int end = zipAt >= 0 ? zipAt : tokens.Length;
            int numberAt = Array.FindIndex(tokens, 1, end - 1, t => char.IsDigit(t[0]));
            string street = Norm(string.Join(" ", tokens.Take(numberAt >= 0 ? numberAt : end)));
            int numberEnd = zipAt >= 0 ? zipAt : numberAt + 1;
            string number = numberAt >= 0 ? Norm(string.Join("", tokens.Skip(numberAt).Take(numberEnd - numberAt))) : "";
            string zip = zipAt >= 0 ? tokens[zipAt] : "";
            // the city comes after the zip (or the number); a country or province may follow it
            string rest = Norm(string.Join(" ", tokens.Skip(zipAt >= 0 ? zipAt + 1 : numberAt >= 0 ? numberEnd : end)));
            Func<Record, bool> cityMatches = r => rest.Length > 0 && rest.StartsWith(Norm(r.City));

            List<Record> hits = m_Records.Where(r => Norm(r.Street) == street).ToList();
            string level;
            if (hits.Count > 0)
            {
                // zip or city narrow the streets when they fit one of them
                List<Record> narrowed = hits.Where(r => r.PostalCode == zip || cityMatches(r)).ToList();
                if (narrowed.Count > 0)
                {
                    hits = narrowed;
                }
                List<Record> exact = hits.Where(r => number.Length > 0 && Norm(r.HouseNumber) == number).ToList();
                level = exact.Count > 0 ? "houseNumber" : "street";
                hits = exact.Count > 0 ? exact : Merge(hits, r => r.Street + ";" + r.PostalCode + ";" + r.City, true, true);
            }
            else
            {
                hits = m_Records.Where(r => r.PostalCode == zip).ToList();
                level = hits.Count > 0 ? "postalCode" : "city";
                hits = hits.Count > 0 ? Merge(hits, r => r.PostalCode + ";" + r.City, false, true)
                    : Merge(m_Records.Where(cityMatches), r => r.City, false, false);
            }

            string country = language.StartsWith("de", StringComparison.OrdinalIgnoreCase) ? "Deutschland" : "Germany";
            var results = hits.Select(r => new
            {
                MatchLevel = level,
                MatchType = level == "houseNumber" ? "pointAddress" : null,
                Location = new
                {
                    DisplayPosition = new { r.Latitude, r.Longitude },
                    NavigationPosition = level == "houseNumber" || level == "street" ? new[] { new { r.Latitude, r.Longitude } } : new object[0],
                    Address = new
                    {
                        r.Street, r.HouseNumber, r.PostalCode, r.City, r.District, Country = "DEU",
                        AdditionalData = new[] { new { key = "CountryName", value = country } }
                    }
                }
            }).ToList();
            return new { Response = new { View = results.Count == 0 ? new object[0] : new[] { new { Result = results } } } };
        }

        /// <summary>
        /// One record per group at the mean position, without the parts finer than the match level.
        /// </summary>
        private static List<Record> Merge(IEnumerable<Record> records, Func<Record, string> key, bool withStreet, bool withZip)
        {
            return records.GroupBy(key).Select(g => new Record
            {
                Street = withStreet ? g.First().Street : null,
                PostalCode = withZip ? g.First().PostalCode : null,
                City = g.First().City,
                District = withZip ? g.First().District : null,
                Latitude = Math.Round(g.Average(r => r.Latitude), 5),
                Longitude = Math.Round(g.Average(r => r.Longitude), 5)
            }).ToList();
        }
    }
}
