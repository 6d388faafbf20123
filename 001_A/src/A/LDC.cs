using System.Linq;
using Pelvedor.Content;
using System;
using System.Collections.Generic;
#if __ANDROID__
using Android.Content;
using Android.Support.V4.Content;
#else
using Pelvedor.Managed;
#endif

namespace A
{
    [RZQ(AllMembers = true), SXQ("FacebookComments", 0, "facebook comments")]
    sealed class LDC : PCQ<BJC>
    {
        protected override string VNC(Pelvedor.ApplicationItem item) { string id = item[MGB.Q(192235)]; if (id == null) { id = string.Empty; } return id; }
        protected override BJC INC(Pelvedor.ApplicationItem item)
        {
            if (string.IsNullOrEmpty(item[MGB.Q(192235)])) return null;
            var url = string.Concat(WDC.IIC.IIC(string.Format(MGB.Q(496556), item[MGB.Q(192235)]), false), MGB.Q(496581));
            var comments = new NDC<FacebookModel.RootObject<FacebookModel.Comment>>(new AAQ(url, url.GetHashCode().ToString(), MGB.Q(496640), null, null), WDC.IIC.ZA, WDC.IIC);
            comments.HasNextPage = HasMoreComments;
            comments.GetNextPage = GetNextCommentsPage;
            comments.ParseDataAsListHandler = ParseComments;
            return comments;
        }
        private static bool HasMoreComments(FacebookModel.RootObject<FacebookModel.Comment> page, AAQ request) { return (page == null || page.paging == null) ? false : !string.IsNullOrEmpty(page.paging.next); }
        private static AAQ GetNextCommentsPage(FacebookModel.RootObject<FacebookModel.Comment> page, AAQ request) { return request.U(page.paging.next); }
        private static object ParseComments(Type type, FacebookModel.RootObject<FacebookModel.Comment> page) { return page.data == null ? new List<FacebookModel.Comment>() : page.data ?? new List<FacebookModel.Comment>(); }
    }
    sealed class NDC<T> : AJC<T, string>
    {
        public NDC(AAQ request, VXQ<string, string> cache, LCQ token) : base(request, cache)
        {

            { this.token = token; }
        }
        private LCQ token;
        private void InsertToken() { Request.Url = Request.Url.Replace(MGB.Q(496677), this.token.U); }
        public override void RT(bool refresh = false)
        {
            {
                
                if (this.token.H)
                {
                    InsertToken();
                    base.RT(refresh);
                    return;
                }
                if (!refresh)
                {
                    if (Cache.H(Request) > System.DateTime.MinValue)
                    {
                        base.RT(refresh);
                    }
                    else
                    {
                        AVC();
                    }
                }
                this.token.H((success, result) =>
                {
                    if (success)
                    {
                        InsertToken();
                        LoadBase(refresh);
                        return;
                    }
                    KVC(result, Request);
                });
            }
        }
        protected override void KVC(object response, EAQ request)
        {
            base.KVC(response, request);
            if (request != null)
            {
                if (!request.Url.Contains(MGB.Q(496677)))
                {
                    string error;
                    if (LCQ.H(response, out error))
                    {
                       ERC.CQ(MGB.Q(496706) + error);
                    }
                    if (this.token.J(response))
                    {
                        this.token.U();
                    }
                }
            }
        }
        private void LoadBase(bool refresh) { base.RT(refresh); }
    }
}
