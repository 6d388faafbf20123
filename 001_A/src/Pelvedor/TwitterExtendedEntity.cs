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
    abstract class TwitterExtendedEntity {
        public virtual List<ExtendedMediaEntity> media { get; set;}
    }
}
