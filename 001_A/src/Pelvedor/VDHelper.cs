using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The video widgets' helper (VDListActivity, VDDetailActivity) under its framework names; the
	/// work is done by its other version A.NIK, whose members these hand on to.
	/// </summary>
	internal static class VDHelper
	{
		public static string GetDuration(TimeSpan? duration) => A.NIK.Q(duration);

		public static IPlayList GetPlayList(ApplicationItem item) => A.NIK.Q(item);

		public static IList<IVideo> ProcessResult(object result, ApplicationItem item) => A.NIK.Q(result, item);

		public static ApplicationItem CreateChild(ApplicationItem item, Type controllerType) => A.NIK.Q(item, controllerType);

		public static void UpdateChild(ApplicationItem child, IVideo video, List<IVideo> videos) => A.NIK.Q(child, video, videos);

		public static void UpdateChild(ApplicationItem child, ApplicationItem item, IPlayList playList) => A.NIK.Q(child, item, playList);

		public static void UpdateChild(ApplicationItem child, ApplicationItem dataSource, ApplicationItem item) => A.NIK.Q(child, dataSource, item);

		public static void YouTubeAsBlueBlock(ApplicationItem item, ApplicationItem dataSource) => A.NIK.Q(item, dataSource);

		public static void PreInitializeWidget(ApplicationItem item, Type controllerType, Type detailControllerType, Type playlistControllerType) => A.NIK.PreInitializeWidget(item, controllerType, detailControllerType, playlistControllerType);

		public static void ReadDetailArguments(ApplicationItem item, out IVideo video, out List<IVideo> videos) => A.NIK.Q(item, out video, out videos);
	}
}
