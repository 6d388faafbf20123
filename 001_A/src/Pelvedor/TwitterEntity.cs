#pragma warning disable 108

#if __UNIFIED__
using Foundation;
#else
using MonoTouch.Foundation;
#endif
using System;
using System.Collections.Generic;

namespace Pelvedor {
    [Serializable]
    [Preserve(AllMembers = true)]
    abstract class TwitterEntity {
        public virtual List<UserEntity> user_urls { get; set; } = null;

        public virtual List<UrlsEntity> urls { get; set; } = null;

        public virtual List<Description> descriptions { get; set; } = null;

        public virtual List<HashTagMention> hashtags { get; set; } = null;

        public virtual List<MediaEntity> media { get; set; } = null;

        public virtual List<UserMention> user_mentions { get; set; } = null;
    }
}
