/*
 * Builds survey models from CMS lists and runs a survey session in the UI. Surveys are loaded with
 * their questions, question types and answer options. ShowQCat stores the current survey and its
 * first question in AppState. Question widgets read the current question from there and hand back
 * answers, which GoToNextQuestion merges into the survey before opening the next question. After
 * the last question, the answers go out on a thread-pool worker. Failed submissions go through a
 * callback that resends them until the retry count reaches three.
 */
using A;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using LXD.MitaDex;
using StringTable = Pelvedor.StringTable;

namespace TALRITEC
{
    #region SurveyModels

    /// <summary>
    /// One survey question built from a CMS list entry. QuestionType and AnswerOptions are not set
    /// here; FillSurveyQuestions attaches them after construction.
    /// </summary>
    internal sealed class SurveyQuestion : Pelvedor.DataModel.AMObject
    {
        internal QuestionSurvey Survey { get; set; }
        internal QuestionType QuestionType { get; set; }
        internal List<AnswerOption> AnswerOptions { get; set; }
        internal Guid QuestionTypeID { get; set; }
        internal string Name { get; set; }
        internal string Question { get; set; }
        internal string Description { get; set; }
        internal int Order { get; set; }
        internal string ImageUrl { get; set; }
        internal string ListenUrl { get; set; }
        internal string PurcahseUrl { get; set; }
        internal string VideoUrl { get; set; }

        /// <summary>
        /// Starts with an empty option list so callers never see a null AnswerOptions, even before
        /// FillSurveyQuestions runs.
        /// </summary>
        public SurveyQuestion()
        {
            AnswerOptions = new List<AnswerOption>();
        }

        public SurveyQuestion(Pelvedor.CMSListContent data) : this(data, null) { }

        public SurveyQuestion(Pelvedor.CMSListContent data, QuestionSurvey surveyEntry)
            : this()
        {
            Init(data, surveyEntry);
        }

        private void Init(Pelvedor.CMSListContent data, QuestionSurvey surveyEntry)
        {
            // A null survey leaves Survey unset, which is what the one-argument constructor
            // produces.
            if (surveyEntry != null)
            {
                Survey = surveyEntry;
            }

            Id = data.Id;
            Order = data.Order;
            ImageUrl = data.ImageId;
            Name = data.Name;
            Description = data.Description;

            // These fields are custom CMS columns looked up by string-table keys, unlike the
            // built-in properties above.
            Question = data[StringTable.Get(582012)].ToStringValue();
            ListenUrl = data[StringTable.Get(581891)].ToStringValue();
            PurcahseUrl = data[StringTable.Get(581910)].ToStringValue();
            VideoUrl = data[StringTable.Get(581923)].ToStringValue();

            // Kept as a raw id; FillSurveyQuestions later matches it against the loaded
            // QuestionType list.
            QuestionTypeID = data[StringTable.Get(582029)].ToGuidValue();
        }
    }

    #endregion SurveyModels

    #region Category Query Helpers
    internal static class SFCHelpers
    {
        internal static List<QuestionSurvey> GetQCats(object value, WidgetNode projectNode)
        {
            var valueType = value.GetType();
            // The type must be exactly CmsList; a subclass fails this test, gets a warning and
            // yields an empty list.
            if (valueType.Equals(typeof(CmsList)))
            {
                return GetSurveys(value as CmsList, projectNode);
            }
            else
            {
                Logger.Warn(StringTable.Get(582348), valueType.FullName);
                return new List<QuestionSurvey>();
            }
        }

        internal static Func<QuestionSurvey, object> GetVisibleFromSelector()
        {
            return (cData) => cData.VisibleFrom;
        }

        internal static Func<QuestionSurvey, bool> GetVisibilityFilter()
        {
            // Both ends are inclusive, so a survey is visible at exactly VisibleFrom and at
            // exactly VisibleTill.
            return (cData) => DateTimeOffset.Now >= cData.VisibleFrom && DateTimeOffset.Now <= cData.VisibleTill;
        }

        private static List<QuestionSurvey> GetSurveys(CmsList surveys, WidgetNode projectNode)
        {
            var list = new List<QuestionSurvey>(from cms1 in surveys
                                                select new QuestionSurvey(cms1));

            // Each survey gets its questions filled separately, and each fill reloads question
            // types and answer options.
            foreach (var survey in list)
            {
                FillSurveyQuestions(survey, projectNode);
            }

            return list;
        }

        private static void FillSurveyQuestions(QuestionSurvey survey, WidgetNode projectNode)
        {
            // Only questions whose reference column equals this survey's id are taken from the
            // project's questions list.
            var questionsData = CmsQueries.Filter(CmsQueries.GetList(projectNode, CmsTypes.Lists.Questions, true), StringTable.Get(582443), survey.Id);
            var questionsTypes = GetQuestionTypes(projectNode);
            var answerOptions = GetAnswerOptions(projectNode);

            survey.Questions = new List<SurveyQuestion>(from cms1 in questionsData
                                                        select new SurveyQuestion(cms1, survey));

            // OrderBy is stable, so questions with equal CMS Order keep their list order.
            survey.Questions = survey.Questions.OrderBy(q => q.Order).ToList();

            // Renumbers the sorted questions from zero so GoToNextQuestion can find the next one
            // by Order + 1; CMS orders 5, 10, 20 become 0, 1, 2.
            var order = 0;
            survey.Questions.ForEach(question =>
            {
                question.Order = order++;
                question.QuestionType = questionsTypes.FirstOrDefault(qt => qt.Id == question.QuestionTypeID);
                // Options are matched by question id and sorted by their own Order; a question
                // with no options gets an empty list.
                question.AnswerOptions = answerOptions.Where(ao => ao.QuestionId == question.Id).OrderBy(ao => ao.Order).ToList();
            });
        }

        private static List<QuestionType> GetQuestionTypes(WidgetNode projectNode)
        {
            CmsList questionTypesList;
            // Holds the shared CMS data lock only while searching for the global question-types
            // list, marked by an empty ApplicationItemId. Loading happens after the lock is
            // released.
            lock (LXD.MitaDex.DataStore.CmsData)
            {
                var cmsData = LXD.MitaDex.DataStore.CmsData;
                questionTypesList = cmsData.FirstOrDefault(item => item.Value.ApplicationItemId == Guid.Empty && item.Value.CmsListTypeId == CmsTypes.Lists.QuestionTypes).Value;
            }

            if (!questionTypesList.IsLoaded)
            {
                questionTypesList.Load();
            }

            return new List<QuestionType>(from cms1 in questionTypesList
                                          select new QuestionType(cms1));
        }

        private static List<AnswerOption> GetAnswerOptions(WidgetNode projectNode)
        {
            var answerOptionsData = CmsQueries.GetList(projectNode, CmsTypes.Lists.AnswerOptions, true);
            return new List<AnswerOption>(from cms1 in answerOptionsData
                                          select new AnswerOption(cms1));
        }

        /// <summary>
        /// Returns null without touching AppState when the survey is null or has no questions.
        /// Otherwise it records the survey and its first question, then opens that question's
        /// widget.
        /// </summary>
        internal static WidgetNode ShowQCat(QuestionSurvey survey, WidgetNode projectNode)
        {
            if (survey == null) return null;

            var question = survey.Questions.FirstOrDefault();

            if (question == null) return null;

            SetCurrentSurvey(survey);
            SetCurrentQuestion(question);

            return CreateQuestionWidget(survey, projectNode, question);
        }

        private static void SetCurrentSurvey(QuestionSurvey value)
        {
            AppState.Values[StringTable.Get(582492)] = value;
        }

        internal static QuestionSurvey GetCurrentSurvey()
        {
            var survey = AppState.Values.GetValue<QuestionSurvey>(StringTable.Get(582492), null);
            return survey;
        }

        private static void SetCurrentQuestion(SurveyQuestion value)
        {
            AppState.Values[StringTable.Get(582525)] = value;
        }

        private static SurveyQuestion GetCurrentQuestion()
        {
            var question = AppState.Values.GetValue<SurveyQuestion>(StringTable.Get(582525), null);
            return question;
        }

        private static void SetAnswers(IEnumerable<Answer> answers)
        {
            var survey = GetCurrentSurvey();

            if (survey == null) return;

            // Any existing answers for a question in this batch are dropped first. Example: stored
            // answers for Q1 and Q2 plus a new batch for Q2 leave Q1's answer and only the new Q2
            // answers.
            var groups = answers.GroupBy(ans => ans.Question.Id);
            if (groups != null)
            {
                foreach (var group in groups)
                {
                    survey.Answers.RemoveAll(ans => ans.Question.Id == group.Key);
                }
            }

            survey.Answers.AddRange(answers);
        }

        private static WidgetNode CreateQuestionWidget(QuestionSurvey survey, WidgetNode node, SurveyQuestion question)
        {
            // The widget type comes from the question's type id, and the survey name is the widget
            // title.
            var widgetType = CmsQueries.GetWidgetType(question.QuestionTypeID);
            return node.OpenWidget(survey.Name, widgetType, true, null, new KeyValuePair<string, string>[0]);
        }

        /// <summary>
        /// Copies the question stored by ShowQCat or GoToNextQuestion into the widget; does nothing
        /// if no question is stored.
        /// </summary>
        internal static void ApplyCurrentQuestion(QuestionWidget widget)
        {
            var question = GetCurrentQuestion();
            if (question == null) return;

            widget.Question = question;
            widget.QuestionType = question.QuestionType;
            widget.AnswerOptions = question.AnswerOptions;
        }

        internal static bool UsesImages(SurveyQuestion question)
        {
            if (question.AnswerOptions != null)
            {
                var answerOptions = question.AnswerOptions;
                // True if at least one option has an image URL; an empty option list gives false.
                return answerOptions.Any(item => !string.IsNullOrEmpty(item.ImageUrl));
            }

            return false;
        }

        internal static WidgetNode GoToNextQuestion(QuestionWidget widget, WidgetNode node)
        {
            var answers = widget.GetAnswers();

            // With no answers the method returns null and records nothing, leaving the user on the
            // current question.
            if (answers == null || answers.Count() == 0) return null;

            SetAnswers(answers);

            var survey = widget.Question.Survey;

            // The last question is detected by id against the end of the renumbered list, so
            // submission starts only there.
            if (survey.Questions.Last().Id == widget.Question.Id)
            {
                node = GetRootStore(node);

                // The first submission carries retry count 0; RetrySurveyOrCategoryOnApiFailed
                // raises it on each resend.
                var request = new System.Collections.Generic.Dictionary<string, object>
                {
                    { StringTable.Get(582576), 0 },
                };

                SendRequestAsync(node, survey, null, request, RetrySurveyOrCategoryOnApiFailed);
                // Returns the root store at once; the submission result arrives later on a worker
                // thread.
                return node;
            }

            // Depends on the zero-based renumbering in FillSurveyQuestions; a gap in Order logs an
            // error and returns null.
            var nextQuestion = survey.Questions.FirstOrDefault(q => q.Order == widget.Question.Order + 1);

            if (nextQuestion == null)
            {
                Logger.Error(StringTable.Get(582597));
                return null;
            }

            SetCurrentQuestion(nextQuestion);
            return CreateQuestionWidget(survey, node, nextQuestion);
        }

        private static void SendRequestAsync(WidgetNode widgetMe, QuestionSurvey survey, System.Data.DataTable answer = null, System.Collections.Generic.Dictionary<string, object> request = null, Action<Exception, System.Collections.Generic.Dictionary<string, object>> failedCallback = null)
        {
            // Work runs on a thread-pool thread, so the caller never waits. Any exception inside
            // the try is passed to failedCallback or logged.
            ThreadPool.QueueUserWorkItem((data) =>
            {
                var root = SFCHelpers.GetRootStore(widgetMe);
                var widgetId = root.WidgetId.ToGuidValue();
                var nodeId = root.Id;
                var surveyId = survey.Id;

                if (answer == null)
                {
                    // On the first attempt the answer table is built here from survey.Answers. The
                    // catch block below captures this same table, so retries resend it unchanged.
                    answer = CreateAnswersTable(survey, widgetMe);
                }

                try
                {
                    var result = LXD.MitaDex.DataStore.SubmitSurveyAnswers(widgetId, nodeId, surveyId, answer);
                    // A missing result or missing result table throws, which takes the failure
                    // path and so can trigger a retry.
                    if (result == null || !result.Tables.Contains(StringTable.Get(182569))) throw new ApplicationException(Translations.Items[StringTable.Get(274319)]);

                    using (var dt = result.Tables[StringTable.Get(182569)])
                    {
                        var status = dt.Rows[0][StringTable.Get(182750)].ToIntValue();
                        var message = dt.Rows[0][StringTable.Get(166740)].ToStringValue();

                        // Status 0 marks the survey submitted. Statuses 2 and 3 only call
                        // NowOrLater. Status 4 calls NowOrLater and also marks it submitted. Any
                        // other status throws with the server message and is handled like a failed
                        // call.
                        switch (status)
                        {
                            case 0:
                                {
                                    MarkSurveySubmitted(survey);
                                    break;
                                }
                            case 2:
                                {
                                    NowOrLater(string.Empty, Translations.Items[StringTable.Get(274077)]);
                                    break;
                                }
                            case 3:
                                {
                                    NowOrLater(string.Empty, Translations.Items[StringTable.Get(274193)]);
                                    break;
                                }
                            case 4:
                                {
                                    NowOrLater(string.Empty, Translations.Items[StringTable.Get(217182)]);
                                    MarkSurveySubmitted(survey);
                                    break;
                                }
                            default:
                                throw new ApplicationException(message ?? StringTable.Get(274319));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (failedCallback != null)
                    {
                        // Packs everything a retry needs, since the callback receives only this
                        // dictionary and the exception.
                        var dcs = new System.Collections.Generic.Dictionary<string, object>
                            {
                                { StringTable.Get(165803), widgetMe },
                                { StringTable.Get(221911), nodeId },
                                { StringTable.Get(582693), survey },
                                { StringTable.Get(599352), surveyId },
                                { StringTable.Get(121288), answer },
                            };

                        // The retry count is copied only when the request has the key and its
                        // value parses as an int; otherwise the callback's default of 0 applies.
                        if (request.ContainsKey(StringTable.Get(582576)))
                        {
                            int retryCount;
                            if (int.TryParse(System.Convert.ToString(DictionaryHelper.GetValueOrDefault<string, object>(request, StringTable.Get(582576), 0)), out retryCount))
                            {
                                dcs[StringTable.Get(582576)] = retryCount;
                            }
                        }

                        failedCallback.Invoke(ex, dcs);
                    }
                    else
                    {
                        Logger.Log(ex);
                    }
                }
            });
        }

        private static void MarkSurveySubmitted(QuestionSurvey survey)
        {
            // The preference key is formatted with the survey id, so each survey is tracked
            // separately.
            Preferences.Set(string.Format(StringTable.Get(582648), survey.Id), StringTable.Get(582669));
        }

        internal static bool CanSubmit(QuestionSurvey survey)
        {
            // Surveys that allow multiple submissions skip the stored flag entirely.
            if (survey.AllowMultipleSubmissions)
            {
                return true;
            }

            // True only while the stored value still equals the fallback passed to Get. A key that
            // was never written therefore allows submitting.
            return Preferences.Get(string.Format(StringTable.Get(582648), survey.Id), StringTable.Get(582688)) == StringTable.Get(582688);
        }

        private static void NowOrLater(string log, string action)
        {
        }

        private static void RetrySurveyOrCategoryOnApiFailed(Exception ex, System.Collections.Generic.Dictionary<string, object> dcs)
        {
            if (ex != null)
            {
                Logger.Log(ex);
            }

            if (dcs != null)
            {
                int currentRetryCount;
                if (int.TryParse(System.Convert.ToString(DictionaryHelper.GetValueOrDefault<string, object>(dcs, StringTable.Get(582576), 0)), out currentRetryCount))
                {
                    // Counts 0, 1 and 2 resend with the count plus one. Count 3 stops, so a survey
                    // is sent at most four times: one first try and three retries.
                    if (currentRetryCount < 3)
                    {
                        var widgetMe = DictionaryHelper.GetValueOrDefault<string, object>(dcs, StringTable.Get(165803), null) as WidgetNode;
                        var survey = DictionaryHelper.GetValueOrDefault<string, object>(dcs, StringTable.Get(582693), null) as QuestionSurvey;
                        var answer = DictionaryHelper.GetValueOrDefault<string, object>(dcs, StringTable.Get(121288), null) as System.Data.DataTable;

                        var r1 = new System.Collections.Generic.Dictionary<string, object>
                            {
                                { StringTable.Get(582576), currentRetryCount + 1 }
                            };

                        // Resends the table taken from the dictionary rather than rebuilding it,
                        // and registers this method again as the failure callback.
                        SendRequestAsync(widgetMe, survey, answer, r1, RetrySurveyOrCategoryOnApiFailed);
                        return;
                    }

                    // Reached when the retry limit is hit. A count that fails to parse does
                    // nothing beyond the logging above.
                    NowOrLater(string.Empty, Translations.Items[StringTable.Get(274787)]);
                }
            }
        }

        /// <summary>
        /// The new widget is titled with the caption of the root store, not of the given node.
        /// </summary>
        internal static WidgetNode CreateTextWidget(WidgetNode widgetStore, System.Type cmsListType)
        {
            var data = SFCHelpers.GetRootStore(widgetStore);

            return widgetStore.OpenWidget(data.Caption, cmsListType, true, null, new KeyValuePair<string, string>[0]);
        }

        internal static System.Data.DataTable CreateAnswersTable(QuestionSurvey survey, WidgetNode widget)
        {
            // A null survey yields null instead of an empty table.
            if (survey == null) return null;

            widget = GetRootStore(widget);
            var table = new System.Data.DataTable(StringTable.Get(582706));

            table.Columns.AddRange(new System.Data.DataColumn[]
            {
                new System.Data.DataColumn(StringTable.Get(243783), typeof(int)),
                new System.Data.DataColumn(StringTable.Get(582731), typeof(Guid)),
                new System.Data.DataColumn(StringTable.Get(582764), typeof(Guid)),
                new System.Data.DataColumn(StringTable.Get(582807), typeof(string)),
            });

            // One row per stored answer. The option column is filled only when the answer has an
            // option, so open answers leave it as DBNull.
            survey.Answers.ForEach(answer =>
            {
                var row = table.NewRow();

                row[StringTable.Get(243783)] = answer.Order;
                row[StringTable.Get(582731)] = answer.Question.Id;
                row[StringTable.Get(582807)] = answer.OpenAnswer;

                if (answer.AnswerOption != null)
                {
                    row[StringTable.Get(582764)] = answer.AnswerOption.Id;
                }

                table.Rows.Add(row);
            });

            return table;
        }

        /// <summary>
        /// Climbs parents while the node is client-only or a data source. It stops at the first
        /// node that is neither, or at a node with no parent. Example: a client-only child under a
        /// normal node returns that normal node.
        /// </summary>
        internal static WidgetNode GetRootStore(WidgetNode from)
        {
            while ((from.IsClientOnly || from.IsDataSource) && from.Parent != null)
            {
                from = from.Parent;
            }

            return from;
        }
    }
    #endregion
}
