/*
 * Wraps an MXL source and adds a check for missing required parameters and seven read-only lookups
 * into ApplicationItem. Two methods take their input from the ZT address of an NTN web service:
 * GetRequestUri returns that address as a Uri, and R returns an empty header collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using Pelvedor.DataModel;

namespace A
{
    internal sealed class KAN : MXL
    {
        public KAN(MXL source)
            : base(source)
        {
        }

        internal bool HasMissingRequiredParameters
        {
            get
            {
                // True when at least one entry in O is required and has neither a Value nor a
                // DefaultValue; an empty O gives false.
                return base.O.Any(p => p.IsRequired && p.Value == null && p.DefaultValue == null);
            }
        }

        internal String Setting1
        {
            get
            {
                // Each SettingN property returns the ApplicationItem entry stored under its own
                // OJK.N key.
                return this.ApplicationItem[OJK.N(201852)];
            }
        }

        internal String Setting2
        {
            get
            {
                return this.ApplicationItem[OJK.N(201863)];
            }
        }

        internal String Setting3
        {
            get
            {
                return this.ApplicationItem[OJK.N(201886)];
            }
        }

        internal String Setting4
        {
            get
            {
                return this.ApplicationItem[OJK.N(201903)];
            }
        }

        internal String Setting5
        {
            get
            {
                return this.ApplicationItem[OJK.N(201928)];
            }
        }

        internal String Setting6
        {
            get
            {
                return this.ApplicationItem[OJK.N(201955)];
            }
        }

        internal String Setting7
        {
            get
            {
                return this.ApplicationItem[OJK.N(201998)];
            }
        }

        internal Uri GetRequestUri(NTN webservice)
        {
            PEL.Q(OJK.N(106333), (object)webservice);

            // new Uri throws on a null or relative string, so ZT must hold an absolute address.
            var uri = new Uri(webservice.ZT);
            var parameters = new Dictionary<string, string>();
            var query = HttpUtility.ParseQueryString(uri.Query);
            if (query != null)
                foreach (var key in query.AllKeys)
                    parameters[key] = query[key] as string;
            return uri;
        }

        internal override WebHeaderCollection R(NTN webservice)
        {
            PEL.Q(OJK.N(106333), (object)webservice);

            var uri = new Uri(webservice.ZT);
            var parameters = new Dictionary<string, string>();
            var query = HttpUtility.ParseQueryString(uri.Query);
            if (query != null)
                foreach (var key in query.AllKeys)
                    parameters[key] = query[key] as string;
            // Returns a new, empty WebHeaderCollection on every call, so this override adds no
            // headers.
            return new WebHeaderCollection();
        }
    }
}
