using System;
using System.Diagnostics;
using System.Threading;
using Android.App;
using Android.Content;
using Pelvedor;
using Xunit;
using CmsTypes = Pelvedor.Environment.CmsTypes;

namespace Tests.Voting
{
	// The "Voting" screen (VTSurveyListActivity) takes its source from the data connector registered for its widget,
	// A.AIK (a CMS source over the voting question lists), and its resolver VTHelper.ProcessResult makes each entry a
	// survey with the questions of the item's voting question list that name it (VotingQuestionListId), in their order
	// and with their question type. The answer options list is left empty: its entries read their fields through
	// hidden strings, which do not resolve here.
	[Collection("Device")]
	public class VotingTests
	{
		[Fact]
		public void TheVotingSourceIsFoundAndItsListBecomesSurveysWithTheirQuestions()
		{
			// The app is started once (the runtime keeps it), and a start still under way is waited for.
			if (Runtime.Instance == null)
				ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));
			for (var clock = Stopwatch.StartNew(); !Runtime.MainMenuLaunched && clock.ElapsedMilliseconds < 10000; Thread.Sleep(50)) { }
			var item = new ApplicationItem(Guid.NewGuid(), "Polls") { Widget = "Voting", IsClientOnly = false };
			Assert.IsType<A.AIK>(DataConnectors.FindDataConnectorInstance<IDataSource>(item.Widget, item));

			var choice = Entry("Choice", 1);
			var surveys = List(CmsTypes.VotingQuestionList, item.Id, Entry("Lunch", 1), Entry("Dinner", 2));
			AppData.MitaDex.DreamApp.AddCmsList(List(CmsTypes.VotingQuestionType, Guid.Empty, choice));
			AppData.MitaDex.DreamApp.AddCmsList(List(CmsTypes.VotingAnswerOptions, item.Id));
			AppData.MitaDex.DreamApp.AddCmsList(List(CmsTypes.VotingQuestion, item.Id,
				Question("Main", 20, surveys[0], choice), Question("Dessert", 7, surveys[1], choice), Question("Starter", 5, surveys[0], choice)));

			var result = VTHelper.ProcessResult(surveys, item);

			Assert.Equal(new[] { "Lunch", "Dinner" }, result.ConvertAll(survey => survey.Name));
			Assert.Equal(new[] { "Starter", "Main" }, result[0].Questions.ConvertAll(question => question.Name));
			Assert.Equal(new[] { 0, 1 }, result[0].Questions.ConvertAll(question => question.Order));
			Assert.Equal("Choice", result[0].Questions[1].QuestionType.Name);
			Assert.Equal("Dessert", Assert.Single(result[1].Questions).Name);
		}

		static CMSList List(Guid type, Guid itemId, params CMSListContent[] entries)
		{
			var list = new CMSList { Id = Guid.NewGuid(), ApplicationItemId = itemId, CmsListTypeId = type };
			list.AddRange(entries);
			return list;
		}

		static CMSListContent Entry(string name, int order) => new CMSListContent { Id = Guid.NewGuid(), Name = name, Order = order };

		static CMSListContent Question(string name, int order, CMSListContent survey, CMSListContent type)
		{
			var question = Entry(name, order);
			question["VotingQuestionListId__id"] = survey.Id.ToString();
			question["VotingQuestionTypeId__id"] = type.Id.ToString();
			return question;
		}
	}
}
