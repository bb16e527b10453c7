/*
 * Builds request URLs of the form uri/apifunc/?name=value&... from a list of query parameters kept
 * in the instance, and sends GET or POST requests with WebClient, returning the response body as a
 * string. Parameters added through AddParameter stay in the list and are appended to every later
 * request, because nothing here clears them. Both request methods catch any exception and return
 * its message behind a fixed prefix, so callers must inspect the returned text to tell failure
 * from a normal response.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace BusTickets
{
    public class HttpApi
    {
        public class Parameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
        private List<Parameter> parameters;
        private List<Parameter> Parameters
        {
            get { return parameters; }
        }

        public void AddParameter(string pName, string pValue)
        {
            // Null values are stored as empty strings, so the parameter still appears in the query
            // as "name=".
            if (pValue == null) pValue = "";
            parameters.Add(new Parameter() { Name = pName, Value = pValue });
        }

        public HttpApi()
        {
            parameters = new List<Parameter>();
        }

        private string Url(string uri, string apifunc)
        {
            string furl = uri + "/" + apifunc + "/";
            if (parameters.Count > 0)
            {
                furl += "?";
                string svalue;
                bool afterFirst = false;
                foreach (Parameter p in parameters)
                {
                    if (p.Value == null) svalue = "";
                    else svalue = p.Value;
                    svalue = Uri.EscapeDataString(svalue);
                    // EscapeDataString leaves dots unescaped, so they are percent-encoded here
                    // separately.
                    svalue = svalue.Replace(".", "%2E");
                    // The flag puts '&' only between pairs, never before the first one.
                    if (afterFirst) furl += "&";
                    afterFirst = true;
                    furl += p.Name + "=" + svalue;
                }
            }
            return furl;
        }

        public string Post(string uri, string apifunc, string data)
        {
            try
            {
                string resp = "";
                string furl = Url(uri, apifunc);
                using (WebClient wc = new WebClient())
                {
                    // The body is sent as UTF-8 plain text.
                    string ctt = "text/plain; charset=utf-8";
                    wc.Headers[HttpRequestHeader.ContentType] = ctt;
                    resp = wc.UploadString(furl, "POST", data);
                    return resp;
                }
            }
            catch (Exception e)
            {
                return "Eroare: " + e.Message;
            }
        }

        public string Get(string uri, string apifunc)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // The response is decoded as UTF-8.
                    wc.Encoding = System.Text.Encoding.UTF8;
                    return wc.DownloadString(Url(uri, apifunc));
                }
            }
            catch (Exception e)
            {
                return "Eroare: " + e.Message;
            }
        }
    }
}
