/*
 * Keeps string settings in a dictionary whose keys ignore case. It is filled from a
 * NameValueCollection, another dictionary or a text such as "a=1;b:2;c", and can keep only keys
 * with a given prefix, stripping that prefix. The hidden indexer reads a missing key as null and
 * treats assigning null as removal. The chainable C and G members go through that indexer, and G
 * with separators writes the entries back out as text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace  A
{
  //  знак*(имя:значение), знак*(имя:значение), ...

  internal sealed class BOM : Dictionary<string, string>
  {//******************************************************************************  

   /// <summary>
   /// OrdinalIgnoreCase makes "Host" and "HOST" one key; when a source holds both, the later one
   /// overwrites the earlier.
   /// </summary>
   public BOM() : base(StringComparer.OrdinalIgnoreCase) {}

   public BOM(NameValueCollection T) : this()
     {                        foreach (string key in T.AllKeys)
                              {this.C(key, T[key]);}
     }
   public BOM(BOM T) : this()
     {                        foreach (string key in T.Keys)
                              {this.C(key, T[key]);}
     }
   /// <summary>
   /// Prefix "db." turns "db.Host" into "Host" and skips "Port"; null values are dropped by the
   /// instance C.
   /// </summary>
   public BOM(NameValueCollection T, string C) : this()
     {                        foreach (string key in T.AllKeys)
                              {if (key.StartsWith(C)) this.C(key.Remove(0, C.Length), T[key]);}
     }
   public BOM(BOM T, string C) : this()
     {                        foreach (string key in T.Keys)
                              {if (key.StartsWith(C)) this.C(key.Remove(0, C.Length), T[key]);}
     }
   public BOM(Dictionary<string, string> T) : this()
     {                        foreach (var item in T)
                              {this.C(item.Key, item.Value);}
     }

   public static readonly BOM                    T = new BOM             ()                  ;
   /// <summary>
   /// Null gives null, an empty source gives a new empty BOM, and a null or empty prefix gives a
   /// full copy; a non-null source is never returned as itself.
   /// </summary>
   public static          BOM       C(NameValueCollection Ft, string Fr= null)
          => Ft == null ? null :
             Ft.Count<1?   new BOM()               :
                String.IsNullOrEmpty(Fr)?  new BOM(Ft        )     :   
                              new BOM(Ft ,Fr );

   public static          BOM       C(BOM Ft, string Fr= null)
          => Ft == null ? null :
             Ft.Count<1?   new BOM()               :
                String.IsNullOrEmpty(Fr)?  new BOM(Ft        )     :   
                              new BOM(Ft ,Fr );

   public static          BOM     C(string Ft, 
                                    string Fr = ";\n\r",
                                    string Fx = "=:")=>BOMByString(Ft,Fr,Fx);

   private sealed class Parser{//    ******************************************
                              public char[] Separators; public BOM Target;
                              internal bool Read(string Fo)
                                {
                                 // IndexOfAny below 1 means no separator, or one at the very
                                 // start, so the whole trimmed entry becomes a key with an empty
                                 // value: "c" and "=x" stay keys as written. Otherwise only the
                                 // first separator splits, so "url=a=b" gives key "url" and value
                                 // "a=b".
                                 int Filled=Fo.IndexOfAny(Separators);if(Filled < 1)
                                 {  //тег одиночный
                                     var Temp = Target.C(Fo.Trim(),String.Empty );
                                 }
                                 else
                                 {  // значение
                                    var Temp = Target.C(Fo.Substring(     0      ,Filled).Trim(),
                                                   Fo.Substring(Filled+1)               .Trim());
                                 }
                                 return true;
                                }//$*******************************
                           }//$************************************************

   private static          BOM BOMByString(string Ft,
                                           string Fr = ";\n\r",
                                           string Fx = "=:")
    
     {//****
       //значит  знак1*(имя:значение), знак2*(имя:значение),...
       Parser B        = new Parser();  B.Target         = new BOM();
       if(String.IsNullOrEmpty(Ft))return B.Target;
       //--------------------------------------------------------------------$
       B.Separators          = Fx.ToCharArray();

       // Read always returns true, so TrueForAll visits every piece. RemoveEmptyEntries drops
       // blanks such as the one between ";\n", and "a=1; b:2;c" gives a="1", b="2", c="".
       bool Filled=   Array.TrueForAll(Ft.Split(Fr.ToCharArray(),
                        StringSplitOptions.RemoveEmptyEntries), 
                                                            B.Read);
       return B.Target;
     }//$****
        /// <summary>
        /// Hides the dictionary indexer, so this behaviour applies only when the object is used as
        /// a BOM; code holding it as Dictionary&lt;string, string&gt; still gets the getter that
        /// throws on a missing key.
        /// </summary>
        public new String this[String T]
              {//********************************************************************
                get {return !ContainsKey(T) ?null  : base[T]; }
                set {if (value==null) 
                       {if (ContainsKey(T)) Remove(T); } else
                       {if (!ContainsKey(T))   Add(T,value);
                                   else  base[T]=value;
                       };
                    }
              }//***************************************************************

            /// <summary>
            /// A null C leaves an existing entry untouched rather than removing it; G(T) is the way
            /// to remove a key.
            /// </summary>
            public     BOM    C(             String T, Object C         )
     {                        if(C!=null)
                              {
                                this[T]=C.ToString();
                              }
                              return this;
     }
               /// <summary>
               /// The condition delegate runs on every call, even when G is null.
               /// </summary>
               public     BOM    C(Func<Boolean> T,    String C, Object G     )
     {  if(T.Invoke()){ if(G!=null) this[C]=G.ToString();}
                                                            return this;
     }
            public     BOM    C(Boolean T, String C, Object G     )
     {  if(T){ if(G!=null) this[C]=G.ToString();}
                                                            return this;
     }
            public     BOM    G(String T)
            {                  this[   T]=null;
                               return this;
            }

     public     BOM    C(                  )
     {                        Clear  ();
                              return this;
     }

     /// <summary>
     /// Each entry is written as key, C, value, T, so the defaults give "a,1\n" per entry in
     /// dictionary order, and an empty BOM gives an empty string. All only forces the query to run.
     /// </summary>
     public     String G(String T="\n",String C=",")
     {                        StringBuilder sb=new StringBuilder();
                              return   (from item in this
                                  select sb.Append(item.Key  )              
                                           .Append(C         )           
                                           .Append(item.Value)          
                                           .Append(T         )          ).All(B=>true) ? sb.ToString() : null;
     }
  }//$*************************************************************************
}//$$$$
