/*
 * Holds two in-memory models built from CMSListContent records read from a remote server: ZTC, a
 * category with a name, an image reference and a sort order, and PTC, a poll with texts,
 * visibility and voting windows, and question and answer lists. Each class has a parameterless
 * constructor and one taking a CMSListContent. The second chains to the first and then calls a
 * private Load that copies values into the properties. ZTC copies typed members of the content
 * directly, while PTC reads most of its fields through the content's indexer and converts each raw
 * value with a MitaDex.Global helper.
 */
namespace A {
    using Pelvedor;
    using Pelvedor.DataModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Category model whose Id is set on AMObject and whose other three values are plain backing
    /// fields with no validation, so a new ZTC() has null Name and ImageUrl and an Order of 0.
    /// </summary>
    sealed class ZTC: AMObject {
        /// <summary>
        /// Leaves every field at its default; the content constructor chains here before calling
        /// Load.
        /// </summary>
        public ZTC() {

        }

        /// <summary>
        /// Construit un <see cref="ZTC"/> à partir d'un <see cref="CMSListContent"/>.
        /// </summary>
        /// <param name="content">Contenu lu depuis le serveur distant.</param>
        public ZTC(CMSListContent content)
        : this() {
            // Load runs after this() completes, so the values it sets replace the defaults;
            // content must not be null, because Load reads its members without a null test.
            Load(content);
        }

        string name;
        string imageUrl;
        int order;

        /// <summary>
        /// Nom de la catégorie.
        /// </summary>
        internal string Name {
            set {
                name=value;
            }
            get {
                return name;
            }
        }

        /// <summary>
        /// URL d'accès à l'image illustrative.
        /// </summary>
        internal string ImageUrl {
            get {
                return imageUrl;
            }
            set {
                imageUrl=value;
            }
        }

        /// <summary>
        /// Ordre de la catégorie.
        /// </summary>
        internal int Order {
            get {
                return order;
            }
            set {
                order=value;
            }
        }

        /// <summary>
        /// Copies four members one to one: Order keeps the content's number unchanged, and ImageUrl
        /// receives the ImageId value as is, with no conversion.
        /// </summary>
        void Load(CMSListContent content) {
            Id=content.Id;
            Order=content.Order;
            ImageUrl=content.ImageId;
            Name=content.Name;
        }
    }

    /// <summary>
    /// Sondage.
    /// </summary>
    sealed class PTC: AMObject {
        /// <summary>
        /// Both lists are created here, so every PTC, including one built from content, starts with
        /// non-null, empty Questions and Answers.
        /// </summary>
        public PTC()
        : base() {
            Questions=new List<VTQuestion>();
            Answers=new List<VTAnswer>();
        }

        /// <summary>
        /// Construit un <see cref="PTC"/> à partir d'un <see cref="CMSListContent"/>.
        /// </summary>
        /// <param name="content">Contenu lu depuis le serveur distant.</param>
        public PTC(CMSListContent content)
        : this() {
            // Load never touches Questions or Answers, so both lists are still empty when this
            // constructor returns.
            Load(content);
        }

        string name;
        string description;
        string imageUrl;
        string introductionMessage;
        string thankYouMessage;
        string thankYouBackgroundImageUrl;
        string sendResultTo;
        /// <summary>
        /// The four DateTimeOffset fields stay at DateTimeOffset.MinValue until Load or a setter
        /// assigns them.
        /// </summary>
        DateTimeOffset visibleFrom;
        DateTimeOffset visibleTill;
        DateTimeOffset votingEnabledFrom;
        DateTimeOffset votingEnabledTill;
        bool allowMultipleSubmissions;
        List<VTQuestion> questions;
        List<VTAnswer> answers;

        /// <summary>
        /// Nom du sondage.
        /// </summary>
        internal string Name {
            set {
                name=value;
            }
            get {
                return name;
            }
        }

        /// <summary>
        /// Description du sondage.
        /// </summary>
        internal string Description {
            set {
                description=value;
            }
            get {
                return description;
            }
        }

        /// <summary>
        /// URL d'accès à l'image illustrative.
        /// </summary>
        internal string ImageUrl {
            get {
                return imageUrl;
            }
            set {
                imageUrl=value;
            }
        }

        /// <summary>
        /// Texte d'introduction.
        /// </summary>
        internal string IntroductionMessage {
            get {
                return introductionMessage;
            }
            set {
                introductionMessage=value;
            }
        }

        /// <summary>
        /// texte de remerciement
        /// </summary>
        internal string ThankYouMessage {
            set {
                thankYouMessage=value;
            }
            get {
                return thankYouMessage;
            }
        }

        /// <summary>
        /// Image de fond du texte de remerciement.
        /// </summary>
        internal string ThankYouBackgroundImageUrl {
            get {
                return thankYouBackgroundImageUrl;
            }
            set {
                thankYouBackgroundImageUrl=value;
            }
        }

        /// <summary>
        /// Destinataire des résultats.
        /// </summary>
        internal string SendResultTo {
            get {
                return sendResultTo;
            }
            set {
                sendResultTo=value;
            }
        }

        /// <summary>
        /// Début de visibilité.
        /// </summary>
        internal DateTimeOffset VisibleFrom {
            get {
                return visibleFrom;
            }
            set {
                visibleFrom=value;
            }
        }

        /// <summary>
        /// Fin de visibilité.
        /// </summary>
        internal DateTimeOffset VisibleTill {
            set {
                visibleTill=value;
            }
            get {
                return visibleTill;
            }
        }

        /// <summary>
        /// Début du vote.
        /// </summary>
        internal DateTimeOffset VotingEnabledFrom {
            get {
                return votingEnabledFrom;
            }
            set {
                votingEnabledFrom=value;
            }
        }

        /// <summary>
        /// Fin du vote.
        /// </summary>
        internal DateTimeOffset VotingEnabledTill {
            get {
                return votingEnabledTill;
            }
            set {
                votingEnabledTill=value;
            }
        }

        /// <summary>
        /// Autorise plusieurs soumissions.
        /// </summary>
        internal bool AllowMultipleSubmissions {
            set {
                allowMultipleSubmissions=value;
            }
            get {
                return allowMultipleSubmissions;
            }
        }

        /// <summary>
        /// Questions du sondage.
        /// </summary>
        internal List<VTQuestion> Questions {
            get {
                return questions;
            }
            // Unlike Answers, this list can be replaced by any code in the assembly, and nothing
            // here prevents assigning null in place of the list the constructor created.
            set {
                questions=value;
            }
        }

        /// <summary>
        /// Réponses au sondage.
        /// </summary>
        internal List<VTAnswer> Answers {
            // The setter is private, so only PTC can replace the list; other code can still add or
            // remove items through the reference the getter returns.
            private set {
                answers=value;
            }
            get {
                return answers;
            }
        }

        void Load(CMSListContent content) {
            // A null content leaves the object as the constructor made it: Id untouched, strings
            // null, dates at MinValue, AllowMultipleSubmissions false and both lists empty.
            if(content==null)
                return;
            // Id, Name, Description and the image reference come from typed members, and ImageUrl
            // again takes ImageId without conversion.
            Id=content.Id;
            Name=content.Name;
            Description=content.Description;
            ImageUrl=content.ImageId;
            // Each value from here on is fetched by a string key through the content's indexer.
            // The matching MitaDex.Global helper then converts it to the property's type. Every
            // key begins with a string operand or a char followed by a string, so each
            // concatenation produces one string key.
            VotingEnabledFrom=global::MitaDex.Global.DBDateTimeOffset(content['V'+"V"+'E'+"D"+'a'+"t"+'e'+"F"+'r'+"o"+'m']);
            VotingEnabledTill=global::MitaDex.Global.DBDateTimeOffset(content['V'+"V"+'E'+'D'+"a"+"t"+"e"+'T'+"i"+'l'+"l"]);
            VisibleFrom=global::MitaDex.Global.DBDateTimeOffset(content['V'+"a"+"l"+"i"+"d"+'l'+"y"+'D'+"a"+"t"+"e"+'F'+'r'+"o"+'m']);
            VisibleTill=global::MitaDex.Global.DBDateTimeOffset(content['V'+"a"+"l"+"i"+"d"+'l'+"y"+'D'+"a"+"t"+"e"+'T'+'i'+"l"+'l']);
            // AllowMultipleSubmissions goes through DBBool, the four dates above through
            // DBDateTimeOffset, and the text fields below through DBString.
            AllowMultipleSubmissions=global::MitaDex.Global.DBBool(content['A'+"l"+"l"+"o"+"w"+'M'+"u"+"l"+"t"+"i"+"p"+'l'+"e"+'S'+"u"+"b"+"m"+"i"+"s"+'s'+"i"+"o"+'n']);
            IntroductionMessage=global::MitaDex.Global.DBString(content['I'+"n"+"t"+"r"+"o"+"d"+"u"+"c"+"t"+"i"+'o'+"n"+'M'+'e'+"s"+"s"+"a"+"g"+'e']);
            ThankYouMessage=global::MitaDex.Global.DBString(content['T'+"h"+"a"+"n"+"k"+'Y'+"o"+"u"+"M"+'e'+"s"+"s"+"a"+"g"+'e']);
            ThankYouBackgroundImageUrl=global::MitaDex.Global.DBString(content["T"+"h"+"a"+"n"+"k"+"Y"+"o"+"u"+"B"+"a"+"c"+"k"+"g"+"r"+"o"+"u"+"n"+"d"+"I"+"m"+"a"+"g"+"e"+"T"+"B"+"S"+"o"+"u"+"r"+"c"+"e"]);
            // SendResultTo is stored as converted text; nothing here checks its format before it
            // is kept.
            SendResultTo=global::MitaDex.Global.DBString(content['S'+"e"+"n"+"d"+"R"+"e"+"s"+"u"+"l"+"t"+'T'+"o"]);
        }
    }
}
