/*
 * Drives a KV list of CMSListContent items through overrides. PH starts loading the content list,
 * GJ gives each RK holder a date format, OJ calls YJ after the base binding, and DJ hands the
 * holder's data object to QD. The static PreInitializeWidget path turns an item into a direct link
 * to its article when one setting matches and exactly one article exists. ApplySortingOptions maps
 * numeric settings to a sort key and a chain of comparers.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace A
{
	sealed partial class NewsListing : KV<Pelvedor.CMSListContent, Android.Widget.LinearLayout, LK<Pelvedor.CMSListContent>>
	{
		/// <summary>
		/// Used when the Android runtime wraps an existing Java instance; it only forwards the
		/// handle.
		/// </summary>
		public NewsListing(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public NewsListing() : base(2130903116, 2131427434, 2130903091, 2130903067, 2131427432)
		{
		}

		protected override void PH()
		{
			base.PH();
			// The task from PC is configured but never awaited, so PH returns before the list,
			// passed through the identity lambda unchanged, has loaded.
			var loadTask = this.PC<List<Pelvedor.CMSListContent>>(list => list, false).ConfigureAwait(false);
		}

		protected override void GJ(LK<Pelvedor.CMSListContent> holder)
		{
			var newsHolder = holder as RK;
			if (newsHolder != null)
			{
				// A non-empty 200529 setting overrides the DateFormat field as the format passed
				// to GD; holders that are not RK get no format.
				if(!String.IsNullOrEmpty(this[YWC.H(200529)]))
				{
					newsHolder.GD(this[YWC.H(200529)]);
				}
				else
				{
					newsHolder.GD(this.DateFormat);
				}
			}
			base.GJ(holder);
		}

		protected override void OJ(int position, LK<Pelvedor.CMSListContent> holder, Pelvedor.CMSListContent content)
		{
			base.OJ(position, holder, content);
			holder.YJ();
		}

		protected override void DJ(LK<Pelvedor.CMSListContent> holder)
		{
			base.DJ(holder);
			this.QD(holder.DataObject, ((RV<Pelvedor.CMSListContent>)this).QD);
		}

		public static void PreInitializeWidget(SXH item)
		{
			// PrepareItem returns the same instance it receives, so its effect reaches callers
			// through the changes it makes to item.
			item = PrepareItem(item);
		}

		private void ApplySortingOptions()
		{
			// Setting 200562 works as follows: 0 keeps the current order, 1 sorts by
			// PublishDateTime newest first, and 2 sorts oldest first. Other numbers, or text that
			// HCZ.jwp cannot turn into a value, change nothing.
			if (!String.IsNullOrEmpty(this[YWC.H(200562)]))
			{
				var defaultSortingOption = HCZ.jwp(this[YWC.H(200562)]);

				if (defaultSortingOption.HasValue)
				{
					switch (defaultSortingOption.Value)
					{
						case 0:
							break;
						case 1:
							this[YWC.H(156604)] = YWC.H(200581);
							this.QD(new WRZ<Pelvedor.CMSListContent>(SMZ.Descending, cs => cs.PublishDateTime));
							break;
						case 2:
							this[YWC.H(156604)] = YWC.H(200622);
							this.QD(new WRZ<Pelvedor.CMSListContent>(SMZ.Ascending, cs => cs.PublishDateTime));
							break;
					}
				}
			}
			else
			{
				if (this[YWC.H(108371)] == YWC.H(87454))
				{
					this[YWC.H(156604)] = YWC.H(200661);
					this.QD(new WRZ<Pelvedor.CMSListContent>(SMZ.Ascending, cs => cs.Order))
							.QD(new WRZ<Pelvedor.CMSListContent>(SMZ.Descending, cs => cs.PublishDateTime))
							.QD(new WRZ<Pelvedor.CMSListContent>(SMZ.Ascending, cs => cs.Name));
				}
				else if (this[YWC.H(108371)] == YWC.H(86545))
				{
					// This branch reads its option from 200744 and adds comparers with QD.Add
					// instead of calling QD, but it maps 1 and 2 to the same keys as above.
					if (!String.IsNullOrEmpty(this[YWC.H(200744)]))
					{
						var nonRSSSortingOption = HCZ.jwp(this[YWC.H(200744)]);

						if (nonRSSSortingOption.HasValue)
						{
							switch (nonRSSSortingOption.Value)
							{
								case 0:
									break;
								case 1:
									this[YWC.H(156604)] = YWC.H(200581);
									this.QD.Add(new WRZ<Pelvedor.CMSListContent>(SMZ.Descending, (cs) => { return cs.PublishDateTime; }));
									break;
								case 2:
									this[YWC.H(156604)] = YWC.H(200622);
									this.QD.Add(new WRZ<Pelvedor.CMSListContent>(SMZ.Ascending, (cs) => { return cs.PublishDateTime; }));
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes target open selected within a fresh CFZ group of all the articles. A null target
		/// becomes a new CYH child of item. The group gets a new Guid and is handed to
		/// XSZ.MitaDex.H.W. The target's arguments then map 107313 to the group id, and a key
		/// formatted from the group's name to the selected article's id.
		/// </summary>
		private static SXH CreateArticleItem(SXH item, SXH target, Pelvedor.CMSListContent selected, IList<Pelvedor.CMSListContent> articles)
		{
			if (target == null)
			{
				target = item.J(item.Caption, typeof(CYH), new global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.String>[0]);
			}
			if (target.Arguments.ContainsKey(YWC.H(107313)))
			{
				target.Arguments[YWC.H(107313)] = null;
			}
			var pseudoGroup = new CFZ(item);
			pseudoGroup.AddRange(articles);
			pseudoGroup.Id = Guid.NewGuid();
			XSZ.MitaDex.H.W(pseudoGroup);
			var primaryKeyForSelectedChild = String.Format(YWC.H(107381), pseudoGroup.Name);

			target.Arguments[primaryKeyForSelectedChild] = selected.Id;
			target.Arguments[YWC.H(107313)] = pseudoGroup.Id;
			// 200461 is filled only when it is empty, while 108030 is always recomputed by KQZ.H
			// from item's 107997 and 108030.
			if (String.IsNullOrEmpty(target[YWC.H(200461)]))
			{
				target[YWC.H(200461)] = YWC.H(200780);
			}
			target[YWC.H(108030)] = KQZ.H(item[YWC.H(107997)], item[YWC.H(108030)]);
			return target;
		}

		private static SXH PrepareItem(SXH item)
		{
			// Only the 87454 value of setting 108371 with exactly one article changes anything.
			// Then item is passed as both source and target, so CreateArticleItem rewrites item's
			// own arguments, and its ControllerType becomes CYH. Zero or several articles leave
			// item as it was.
			if (item[YWC.H(108371)] == YWC.H(87454))
			{
				var firstArticle = new BLZ(item, default(Guid?), true);
				if (firstArticle != null)
				{
					var articles = firstArticle.DataObject as IList<Pelvedor.CMSListContent>;
					if (articles != null)
					{
						if (articles.Count == 1)
						{
							var newCh = CreateArticleItem(item, item, articles[0], articles);
							var prepared = JCH.H(item, true);
							item.ControllerType = typeof(CYH);
						}
					}
				}
			}
			return item;
		}
	}
}
