/*
 * Interface over Pelvedor CMS lists and their content. It exposes a CMSListContent and a change
 * event, looks up a CMSList by Guid, and returns a list of content for an AMForeignKey and a
 * content item. From a list it also derives data fields, a data table and two foreign-key
 * collections.
 */
namespace A
{
  using Pelvedor;
  using Pelvedor.DataModel;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  interface WYV
  {
    CMSListContent I { get; }

    event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> V;

    List<CMSListContent> J(AMForeignKey I, CMSListContent V);

    Pelvedor.CMSList R(Guid I);

    List<Pelvedor.DataModel.AMDataField> Y<I>(CMSList<I> p0) where I : AMObject;

    AMDataTable G<I>(CMSList<I> p0) where I : AMObject;

    object H(string I, CMSListContent V);

    bool N(object I);

    /// <summary>
    /// U and O each come in a plain CMSList form and a generic CMSList&lt;I&gt; form.
    /// </summary>
    ReadOnlyCollection<AMForeignKey> U(Pelvedor.CMSList I);

    ReadOnlyCollection<AMForeignKey> U<I>(CMSList<I> p0) where I : AMObject;

    ReadOnlyCollection<AMForeignKey> O(Pelvedor.CMSList I);

    ReadOnlyCollection<AMForeignKey> O<I>(CMSList<I> p0) where I : AMObject;

    void C(Pelvedor.CMSList I);

    void W(CMSListContent I);
  }
}
