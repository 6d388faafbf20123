/*
 * Builds voting surveys from a CMS list, loading each survey's questions with their question types
 * and answer options, and renumbering the questions 0, 1, 2… in display order. It keeps the
 * current survey and current question in the session. StartSurvey and Next use them to create one
 * child item per question, and AppendAnswersToResult uses them to collect answers. After the last
 * question, the answers are submitted on a thread-pool thread. HandleSubmissionError resubmits
 * failures up to three more times. A successful or duplicate vote is recorded in a setting that
 * CanSubmit checks later.
 */
using MitaDex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Contains helper methods for Voting.
    /// </summary>
    internal static class VTHelper
    {
        /// <summary>
        /// Procees the input source and returns a collection of voting surveys.
        /// </summary>
        /// <param name="input">The input source to process</param>
        /// <returns>The collection with surveys</returns>
        internal static List<VTSurvey> ProcessResult(Object input, ApplicationItem applicationItem)
        {
            // Calling GetType on a null input throws before any type check runs.
            var inputType = input.GetType();

            // The type must match exactly, so a subclass of CMSList falls through to the warning
            // and yields an empty list.
            if (inputType.Equals(typeof(CMSList)))
            {
                return ProcessCMSListAsSurvey(input as CMSList, applicationItem);
            }

            Log.Warning("Input type '{0}' is not supported for VTSurvey.", inputType.FullName);
            return new List<VTSurvey>();
        }

        /// <summary>
        /// The sort key is the survey's VisibleFrom value, boxed as object to fit the generic key
        /// selector.
        /// </summary>
        internal static Func<VTSurvey, object> ResolveOrder()
        {
            return entry => entry.VisibleFrom;
        }

        /// <summary>
        /// Creates the filter delegate method
        /// </summary>
        /// <returns>The delegate</returns>
        internal static Func<VTSurvey, bool> ResolveFilter()
        {
            // Both ends of the window are inclusive, and DateTimeOffset.Now is read separately for
            // each bound on every evaluation.
            return entry => DateTimeOffset.Now >= entry.VisibleFrom && DateTimeOffset.Now <= entry.VisibleTill;
        }

        /// <summary>
        /// Converts the given CMSList to a collection of VTSurvey objects.
        /// </summary>
        /// <param name="input">The collection to process</param>
        /// <returns>The resulting collection of surveys</returns>
        private static List<VTSurvey> ProcessCMSListAsSurvey(CMSList input, ApplicationItem applicationItem)
        {
            // One VTSurvey is created per list entry, in the list's own order.
            var surveys = new List<VTSurvey>(input.Select(survey => new VTSurvey(survey)));

            foreach (var survey in surveys)
            {
                // Each survey loads its own questions and also reloads the question types and
                // answer options.
                RetrieveQuestions(survey, applicationItem);
            }

            return surveys;
        }

        /// <summary>
        /// Retrieves questions for the given survey from the CMSService if possible and populates the Questions
        /// property of the survey.
        /// </summary>
        /// <param name="survey">The survey to retrieve questions for</param>
        private static void RetrieveQuestions(VTSurvey survey, ApplicationItem applicationItem)
        {
            // Keeps only the question entries whose VotingQuestionListId__id field equals this
            // survey's Id.
            var questions = DataManager.Filter(DataManager.GetCMSList(applicationItem, Environment.CmsTypes.VotingQuestion, true), "VotingQuestionListId__id", survey.Id);

            var questionTypes = RetrieveQuestionTypes(applicationItem);
            var answerOptions = RetrieveAnswerOptions(applicationItem);

            survey.Questions = new List<VTQuestion>(questions.Select(question => new VTQuestion(question, survey)));

            // OrderBy is a stable sort, so questions with equal CMS Order values keep their source
            // order.
            survey.Questions = survey.Questions.OrderBy(question => question.Order).ToList();

            // The CMS Order values are replaced with consecutive 0-based positions. For example,
            // CMS orders 5, 10 and 20 become 0, 1 and 2. Next depends on this numbering because it
            // finds the following question by looking for Order + 1.
            int order = 0;

            survey.Questions.ForEach(question =>
            {
                question.Order = order++;
                // QuestionType stays null when no loaded type has a matching Id.
                question.QuestionType = questionTypes.FirstOrDefault(questionType => questionType.Id == question.QuestionTypeID);
                // Each question gets only its own answer options, sorted by their CMS Order.
                question.AnswerOptions = answerOptions.Where(answerOption => answerOption.QuestionId == question.Id).OrderBy(answerOption => answerOption.Order).ToList();
            });
        }

        private static List<VTQuestionType> RetrieveQuestionTypes(ApplicationItem applicationItem)
        {
            CMSList cmsData;
            // The shared CmsData dictionary is locked only while it is searched. The Prepare call
            // below runs outside the lock.
            lock (AppData.MitaDex.DreamApp.CmsData)
            {
                // Picks the entry of the VotingQuestionType list type whose ApplicationItemId is
                // Guid.Empty, rather than one tied to the given item.
                cmsData = AppData.MitaDex.DreamApp.CmsData.FirstOrDefault(kvp =>
                        kvp.Value.ApplicationItemId == Guid.Empty &&
                        kvp.Value.CmsListTypeId == Environment.CmsTypes.VotingQuestionType).Value;
            }

            // The list is prepared on first use, so later calls reuse the already loaded data.
            if (!cmsData.IsLoaded)
            {
                cmsData.Prepare();
            }

            return new List<VTQuestionType>(cmsData.Select(questionType => new VTQuestionType(questionType)));
        }

        private static List<VTAnswerOption> RetrieveAnswerOptions(ApplicationItem applicationItem)
        {
            var answerOptions = DataManager.GetCMSList(applicationItem, Environment.CmsTypes.VotingAnswerOptions, true);
            return new List<VTAnswerOption>(answerOptions.Select(answerOption => new VTAnswerOption(answerOption)));
        }

        internal static ApplicationItem StartSurvey(VTSurvey survey, ApplicationItem parentItem)
        {
            // Returns null for a missing survey or a survey without questions. In either case no
            // session state is set and no child item is created.
            if (survey == null) { return null; }

            // Retrieve the first question
            var question = survey.Questions.FirstOrDefault();

            if (question == null) { return null; }

            // The session values must be set before the control item is created, because
            // UpdateQuestionTypeControl reads the current question from the session.
            SetCurrentSurvey(survey);
            SetCurrentQuestion(question);
            return CreateApplicationItemForControl(survey, parentItem, question);
        }

        private static void SetCurrentSurvey(VTSurvey survey)
        {
            // This key is shared by GetCurrentSurvey, which AppendAnswersToResult uses to find
            // where answers are stored.
            Session.Current["__current_survey"] = survey;
        }

        internal static VTSurvey GetCurrentSurvey()
        {
            return Session.Current.Get<VTSurvey>("__current_survey");
        }

        private static void SetCurrentQuestion(VTQuestion firstQuestion)
        {
            Session.Current["__current_survey_question"] = firstQuestion;
        }

        private static VTQuestion GetCurrentQuestion()
        {
            return Session.Current.Get<VTQuestion>("__current_survey_question");
        }

        /// <summary>
        /// If no current survey is set in the session, the answers are dropped silently.
        /// </summary>
        private static void AppendAnswersToResult(IEnumerable<VTAnswer> answers)
        {
            var survey = GetCurrentSurvey();

            if (survey == null) { return; }

            // Find any answers to previously answered questions and remove them
            foreach (var question in answers.GroupBy(answer => answer.Question.Id))
            {
                // Answering a question again replaces its earlier answers. For example, if stored
                // answers cover Q1 and Q2 and new answers arrive for Q2, the old Q2 answers are
                // removed, Q1 is kept, and the new ones are added.
                survey.Answers.RemoveAll(answ => answ.Question.Id == question.Key);
            }

            survey.Answers.AddRange(answers);
        }

        /// <summary>
        /// The child item is named after the survey, and its control type is looked up from the
        /// question's QuestionTypeID.
        /// </summary>
        private static ApplicationItem CreateApplicationItemForControl(VTSurvey survey, ApplicationItem parentItem, VTQuestion question)
        {
            // Find the application item associated with the question type
            var typeRef = DataManager.FindSollevanType(question.QuestionTypeID);
            // Create it and return it
            return parentItem.CreateChild(survey.Name, typeRef);
        }

        /// <summary>
        /// Copies the session's current question, its type and its options into the control. If no
        /// question is current, nothing changes.
        /// </summary>
        internal static void UpdateQuestionTypeControl(IVTQuestionTypeControl control)
        {
            var question = GetCurrentQuestion();

            if (question == null) { return; }

            control.Question = question;
            control.QuestionType = question.QuestionType;
            control.AnswerOptions = question.AnswerOptions;
        }

        /// <summary>
        /// Returns true when at least one answer option has a non-empty ImageUrl. A null option
        /// list counts as no images.
        /// </summary>
        internal static bool AwnserOptionsContainImages(VTQuestion question)
        {
            if (question.AnswerOptions != null)
            {
                return question.AnswerOptions.Any(answerOption => !(string.IsNullOrEmpty(answerOption.ImageUrl)));
            }
            return false;
        }

        /// <summary>
        /// A null return means nothing was created: either the control gave no answers, or the next
        /// question could not be found.
        /// </summary>
        internal static ApplicationItem Next(IVTQuestionTypeControl control, ApplicationItem parent)
        {
            // Retrieve answers from the control
            var answers = control.GetAnswers();

            // Stop and return null if the control contains no answers
            if (answers == null || answers.Count() == 0) { return null; }

            // Append the answers to the result set
            AppendAnswersToResult(answers);

            // The survey is taken from the question the control holds, not from the session. The
            // answers, however, were appended to the session survey.
            var survey = control.Question.Survey;

            // Check if the control is the last one in the survey
            if (survey.Questions.Last().Id == control.Question.Id)
            {
                // Find the actual server item to submit to
                parent = FindServerItem(parent); 
                
                // In case of finished survey, send questions and answers to 
                // server.
                SubmitSurvey(parent, survey,
                    // Track the retry attempts in a separate collection since it's not really result oriented
                    arguments: new Dictionary<string, object> { { "retryCount", 0 } },
                    onError: HandleSubmissionError);
                // Submission is queued on a background thread, so this returns the server item
                // before the server has replied. The initial retryCount of 0 starts the retry
                // count used by HandleSubmissionError.
                return parent;

            }
            // Find next question by incrementing the order property of the current question
            var nextQuestion = survey.Questions.FirstOrDefault(question => question.Order == control.Question.Order + 1);
            // This relies on the 0-based renumbering done in RetrieveQuestions. A gap in the Order
            // values stops navigation here.
            if (nextQuestion == null)
            {
                Log.Info("Next question is missing.");
                return null;
            }
            // The current question advances before the next control item is created, so that the
            // new control reads this question.
            SetCurrentQuestion(nextQuestion);
            return CreateApplicationItemForControl(survey, parent, nextQuestion);
        }

        private static void SubmitSurvey(ApplicationItem parent, VTSurvey survey, DataTable result = null, Dictionary<string, object> arguments = null, Action<Exception, Dictionary<string, object>> onError = null)
        {
            // All work, including building the result table, happens inside the queued work item
            // and runs after the caller has returned.
            ThreadPool.QueueUserWorkItem(state =>
            {
                var itemOnServer = FindServerItem(parent);
                var widgetId = Global.DBGuid(itemOnServer.WidgetId);
                var applicationItemId = itemOnServer.Id;
                var surveyId = survey.Id;

                // If the result is not specified, generate it
                if (result == null)
                {
                    // The table is built only on the first attempt. Retries receive it through the
                    // handler's arguments, so every attempt sends the same rows.
                    result = CreateResultTable(survey, parent);
                }

                try
                {
                    var resultSet = AppData.MitaDex.UsageService.SaveItemData(widgetId, applicationItemId, surveyId, result);
                    // A missing response, or one without a Result table, is turned into an
                    // exception so that the catch block and retry path handle it.
                    if (resultSet == null || !resultSet.Tables.Contains("Result"))
                    {
                        throw new ApplicationException(L.S["Vote submission failed."]);
                    }
                    using (var resultTable = resultSet.Tables["Result"])
                    {
                        // Only the first row of the Result table is read for the status and
                        // message.
                        var statusCode = Global.DBInt(resultTable.Rows[0]["Status"]);
                        var statusMessage = Global.DBString(resultTable.Rows[0]["Message"]);
                        // Status 0 marks the survey as submitted. Status 2 and 3 only show a
                        // message. Status 4 shows a message and also marks the survey as
                        // submitted. Any other code throws, which leads into the error handling
                        // below.
                        switch (statusCode)
                        {
                            case 0:
                                SetSubmissionComplete(survey);
                                break; // Success!
                            case 2:
                                ShowMessage(string.Empty, L.S["Voting is not yet allowed."]);
                                break;
                            case 3:
                                ShowMessage(string.Empty, L.S["Voting is no longer allowed."]);
                                break;
                            case 4:
                                ShowMessage(string.Empty, L.S["You have already voted."]);
                                SetSubmissionComplete(survey);
                                break;
                            default:
                                throw new ApplicationException(statusMessage ?? "Vote submission failed.");
                        }
                    }
                }
                catch (Exception e)
                {
                    if (onError != null)
                    {
                        // Attach some arguments and call the error handler
                        var args = new Dictionary<string, object>() { { "parent", parent }, { "applicationItemId", applicationItemId }, { "survey", survey }, { "surveyId", surveyId }, { "result", result } };
                        int retryCount;
                        // The incoming retryCount is passed on so the handler can tell which
                        // attempt just failed.
                        if (arguments.ContainsKey("retryCount") && int.TryParse(Convert.ToString(arguments.TryGetWithDefault("retryCount", 0)), out retryCount))
                        {
                            args["retryCount"] = retryCount; // Let the handler know how many times we've should be retrying this thing
                        }
                        onError(e, args);
                    }
                    else {
                        Log.Error(e);
                    }
                }
            });
        }

        private static void SetSubmissionComplete(VTSurvey survey)
        {
            // The key survey_{Id} with the value "submitted" is the same setting that CanSubmit
            // reads.
            SystemInfo.SaveSetting(string.Format("survey_{0}", survey.Id), "submitted");
        }

        internal static bool CanSubmit(VTSurvey survey)
        {
            if (survey.AllowMultipleSubmissions) { return true; }
            // A survey is allowed when the setting is absent (defaulting to "no") or still "no".
            // For example, after status 0 or 4 for survey Id X, the key survey_X holds "submitted"
            // and this returns false.
            return SystemInfo.LoadSetting(string.Format("survey_{0}", survey.Id), "no") == "no";
        }

        private static void ShowMessage(string title, string message)
        {
        }

        private static void HandleSubmissionError(Exception ex, Dictionary<string, object> arguments)
        {
            if (ex != null)
            {
                Log.Error(ex);
            }
            int retryCount;
            // With no arguments, or a retryCount that cannot be parsed, the error is only logged.
            if (arguments != null && int.TryParse(Convert.ToString(arguments.TryGetWithDefault("retryCount", 0)), out retryCount))
            {
                // Tracing the count: the first attempt fails with 0, and resubmits follow with 1,
                // 2 and 3. When attempt 3 fails, the failure message is shown. That makes at most
                // four attempts in total, each queued as a new work item.
                if (retryCount < 3) // Don't keep retrying forever
                {
                    var parent = arguments.TryGetWithDefault("parent", null) as ApplicationItem;
                    var survey = arguments.TryGetWithDefault("survey", null) as VTSurvey;
                    var result = arguments.TryGetWithDefault("result", null) as DataTable;

                    var args = new Dictionary<string, object>() { { "retryCount", retryCount + 1 } };
                    SubmitSurvey(parent, survey, result, args, onError: HandleSubmissionError);
                    return;
                }
                ShowMessage(string.Empty, L.S["Your vote could not be processed."]);
            }
        }

        internal static ApplicationItem CreateFinishView(ApplicationItem parent, Type controllerType)
        {
            // The finish view is named after the caption of the nearest server item, not after the
            // survey.
            return parent.CreateChild(FindServerItem(parent).Caption, controllerType);
        }

        internal static DataTable CreateResultTable(VTSurvey survey, ApplicationItem sourceItem)
        {
            // A null survey yields a null table. SubmitSurvey would then send null as the result.
            if (survey == null) { return null; }

            sourceItem = FindServerItem(sourceItem);

            var resultTable = new DataTable("VotingAnswer");
            resultTable.Columns.AddRange(new DataColumn[] {
                                                    new DataColumn("Order", typeof(Int32)),
                                                    new DataColumn("VotingQuestionId", typeof(Guid)),
                                                    new DataColumn("VotingAnswerOptionsId", typeof(Guid)),
                                                    new DataColumn("OpenAnswer", typeof(String)) });
            // One row is written per stored answer, in the order they were appended. Answers
            // without an option leave VotingAnswerOptionsId as DBNull.
            survey.Answers.ForEach(answer =>
            {
                var newRow = resultTable.NewRow();
                newRow["Order"] = answer.Order;
                newRow["VotingQuestionId"] = answer.Question.Id;
                newRow["OpenAnswer"] = answer.OpenAnswer;
                if (answer.AnswerOption != null)
                {
                    newRow["VotingAnswerOptionsId"] = answer.AnswerOption.Id;
                }
                resultTable.Rows.Add(newRow);

            });
            return resultTable;
        }

        internal static ApplicationItem FindServerItem(ApplicationItem sourceItem)
        {
            // Climbs past items that are client-only or data sources, and stops at the first item
            // that is neither, or at the root. For example, a client-only child of a data source
            // under a normal item resolves to that normal item.
            while ((sourceItem.IsClientOnly || sourceItem.IsDataSource) && sourceItem.Parent != null)
            {
                sourceItem = sourceItem.Parent;
            }
            return sourceItem;
        }
    }
}
