/*
 * Builds IPI workers for the "Messages" key whose cache id follows the last message id stored in a
 * session, and whose post-processing stores the newest id back. TVI wires two callbacks into the
 * worker. VisualDataSourceCacheIdHandler reads the stored id through session.J to form the cache
 * id. After a data set loads, PostProcessDataSetHandler takes a value from a named table and
 * writes it with session.UU. Both callbacks find the category by matching
 * ApplicationItem.BV.Value, so ApplicationItem must be set before the worker runs them.
 */
using System;
using System.Linq;
using System.Data;
namespace A
{
	[RCU("Messages")]
	internal sealed class ApplicationMessagesContentModuleProvider: GIU<WJI>, HD
	{
		/// <summary>
		/// Resolved once in the constructor and shared by both callbacks; its XU supplies the item
		/// list, the session key and the user.
		/// </summary>
		readonly VQI mMediator;
		public ApplicationMessagesContentModuleProvider ()
		{
			this.mMediator = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
		}
		public Pelvedor.ApplicationItem ApplicationItem {
			get ;
			set;
		}
		protected override string YVI (Pelvedor.ApplicationItem item)
		{
			return WEB.U(565829);
		}
		protected override WJI TVI (Pelvedor.ApplicationItem item)
		{
			IPI worker = new IPI(VisualDataSourceCacheIdHandler, WEB.U(565846), WEB.U(565887))
			{
				PostProcessDataSetHandler = PostProcessDataSetHandler
			};
			return worker;
		}
		private string VisualDataSourceCacheIdHandler()
		{
			// Same lookup as in PostProcessDataSetHandler, so the id is read from and written to
			// the same category; without a match the cache id is empty.
			Pelvedor.ApplicationItem category = mMediator.XU.Items.FirstOrDefault(candidate =>
			{
				return candidate.Id == ApplicationItem.BV.Value;
			});
			if (category == null)
			{
				ZWI.C(WEB.U(522316), new object[0]);
				return string.Empty;
			}
			MHI session = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(mMediator.XU.Id);
			if (session != null)
			{
				ulong lastMessageId = ZRI.amq(session.J(WEB.U(259826), 0, category));
				// A newly stored message id yields a new cache id, so data cached under the old id
				// is not reused.
				return string.Format(WEB.U(565950), mMediator.XU.Id, mMediator.XU.ApplicationUser, lastMessageId);
			}
			return string.Empty;
		}
		private void PostProcessDataSetHandler(IPI worker, DataSet dataSet)
		{
			BHI.N(WEB.U(104755), worker);
			BHI.N(WEB.U(121009), dataSet);
			// Without the expected table the stored id is left unchanged.
			if (!	dataSet.Tables.Contains(WEB.U(182664)))
			{
				ZWI.NU(WEB.U(566023), new object[0]);
				return;
			}
			Pelvedor.ApplicationItem category = mMediator.XU.Items.FirstOrDefault(candidate =>
			{
				return candidate.Id == ApplicationItem.BV.Value;
			});
			if (category == null)
			{
				ZWI.C(WEB.U(522316), new object[0]);
				return;
			}
			DataTable table = dataSet.Tables[WEB.U(182664)];
			// Only the first row of the table is read for the new id.
			object value = ZRI.Y(table.Rows[0], new string[]{ WEB.U(516490) });
			ulong lastMessageId = ZRI.amq(value);
			MHI session = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(mMediator.XU.Id);
			// Session is null-checked here, as in the cache id handler.
			if (session != null)
			{
				session.UU(WEB.U(259826), lastMessageId, category);
			}
		}
	}
}
