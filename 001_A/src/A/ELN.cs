/*
 * Builds survey objects from CMS list content, walks the user through their questions one page at
 * a time, and submits the collected answers on a background thread. Q(object, GPL) loads surveys
 * with their ordered questions, question types and answer options. art stores the chosen survey
 * and its first question in YXL.D and opens that question's page, which reads them back through
 * Q(ULN). Q(ULN, GPL) stores each page's answers on the survey and either opens the question whose
 * Order is one higher or, after the last question, submits from the root page found by arw. Failed
 * submissions go to OnSubmitError, which resubmits using an attempt counter carried in a state
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using MJ = Pelvedor.Environment;

namespace A
{
    internal static class ELN
    {
        internal static List<BLN> Q(object source, GPL page)
        {
            Type sourceType = source.GetType();
            // Only an LJL source yields surveys; any other type passes its full name to YK.U and
            // gives an empty list, not null.
            if (sourceType.Equals(typeof(LJL))) return LoadSurveys(source as LJL, page);
            YK.U(OJK.N(188439), new object[] { sourceType.FullName });
            return new List<BLN>();
        }

        static List<BLN> LoadSurveys(LJL list, GPL page)
        {
            var surveys = new List<BLN>(((IEnumerable<CMSListContent>)list).Select(item => new BLN(item)));
            foreach (var survey in surveys)
            {
                LoadQuestions(survey, page);
            }
            return surveys;
        }
        /// <summary>
        /// Key selector for ordering surveys by their VisibleFrom value.
        /// </summary>
        internal static Func<BLN, object> Q() => survey => survey.VisibleFrom;
        /// <summary>
        /// True only while the current time lies between VisibleFrom and VisibleTill, both ends
        /// inclusive; the clock is read separately for each bound.
        /// </summary>
        internal static Func<BLN, bool> arr() => survey => DateTimeOffset.Now >= survey.VisibleFrom && DateTimeOffset.Now <= survey.VisibleTill;
        static void LoadQuestions(BLN survey, GPL page)
        {
            // The question list is chosen with the survey's Id, while question types and answer
            // options are fetched for the page as a whole and matched per question below.
            var questionList = QWL.Y(QWL.D(page, MJ.CmsTypes.VotingQuestion, true), OJK.N(188534), survey.Id);
            var questionTypes = GetQuestionTypes(page);
            var answerOptions = GetAnswerOptions(page);
            survey.Questions = new List<SLN>(((IEnumerable<CMSListContent>)questionList).Select(item => new SLN(item, survey)));
            // Questions are sorted by their stored Order and then renumbered from zero, so stored
            // orders 5, 2, 9 become 0, 1, 2; Q(ULN, GPL) finds the next question by Order + 1 and
            // relies on there being no gaps.
            survey.Questions = survey.Questions.OrderBy(question => question.Order).ToList();
            var order = 0;
            survey.Questions.ForEach(question =>
            {
                question.Order = order++;
                // QuestionType stays null when no type has a matching Id.
                question.QuestionType = questionTypes.FirstOrDefault(type => type.Id == question.QuestionTypeID);
                question.AnswerOptions = answerOptions.Where(option => option.QuestionId == question.Id).OrderBy(option => option.Order).ToList();
            });
        }
        static List<DLN> GetQuestionTypes(GPL page)
        {
            LJL list;
            // Only the search holds this lock; Prepare and the conversion below run after it is
            // released.
            lock (UBL.MitaDex.QN.CmsData)
            {
                // Picks the first entry whose list type is the voting question type and whose
                // ApplicationItemId is empty.
                list = UBL.MitaDex.QN.CmsData.FirstOrDefault(entry => entry.Value.ApplicationItemId == Guid.Empty && entry.Value.CmsListTypeId == MJ.CmsTypes.VotingQuestionType).Value;
            }
            // The list is prepared on demand before its items are read.
            if (!((CMSList<CMSListContent>)list).IsLoaded) list.Prepare();
            return new List<DLN>(((IEnumerable<CMSListContent>)list).Select(new Func<CMSListContent, DLN>(item => new DLN(item))));
        }
        static List<YLN> GetAnswerOptions(GPL page)
        {
            var list = QWL.D(page, MJ.CmsTypes.VotingAnswerOptions, true);
            return new List<YLN>(((IEnumerable<CMSListContent>)list).Select(item => new YLN(item)));
        }
        internal static GPL art(BLN survey, GPL page)
        {
            // Returns null and opens nothing when there is no survey or it has no questions.
            if (survey == null) return null;
            var question = survey.Questions.FirstOrDefault();
            if (question == null) return null;
            // Survey and first question are stored before the page opens, because the new question
            // page reads the current question back through Q(ULN).
            SetCurrentSurvey(survey);
            SetCurrentQuestion(question);
            return OpenQuestion(survey, page, question);
        }
        /// <summary>
        /// The current survey and question live in YXL.D under fixed keys; both getters pass null
        /// as the fallback.
        /// </summary>
        static void SetCurrentSurvey(BLN survey) => YXL.D[OJK.N(188583)] = survey;
        internal static BLN N() => YXL.D.D<BLN>(OJK.N(188583), null);
        static void SetCurrentQuestion(SLN question) => YXL.D[OJK.N(188616)] = question;
        static SLN GetCurrentQuestion() => YXL.D.D<SLN>(OJK.N(188616), null);
        static void StoreAnswers(IEnumerable<XLN> answers)
        {
            var survey = N();
            // Without a current survey the answers are dropped.
            if (survey == null) return;
            // Earlier answers to the same questions are removed first, so answering a question
            // again replaces its answers instead of adding to them.
            var groups = from x in answers
                         group x by x.Question.Id;
            if (groups != null)
            {
                foreach (var group in groups)
                {
                    survey.Answers.RemoveAll(x => x.Question.Id == group.Key);
                }
            }
            survey.Answers.AddRange(answers);
        }
        static GPL OpenQuestion(BLN survey, GPL page, SLN question)
        {
            // The page type comes from the question's type id; the page title is the survey name.
            var pageType = QWL.Y(question.QuestionTypeID);
            return page.BT(survey.Name, pageType, true, null);
        }
        internal static void Q(ULN questionPage)
        {
            var question = GetCurrentQuestion();
            // With no current question the page is left unfilled.
            if (question == null) return;
            questionPage.Question = question;
            questionPage.QuestionType = question.QuestionType;
            questionPage.AnswerOptions = question.AnswerOptions;
        }
        /// <summary>
        /// True when at least one answer option has an image URL; false when the options list is
        /// null.
        /// </summary>
        internal static bool ary(SLN question) => question.AnswerOptions != null ? question.AnswerOptions.Any(option => !string.IsNullOrEmpty(option.ImageUrl)) : false;
        internal static GPL Q(ULN questionPage, GPL page)
        {
            var answers = questionPage.OFN();
            // No answers means no navigation: null is returned and nothing is stored.
            if (answers == null || answers.Count() == 0) return null;

            StoreAnswers(answers);
            var survey = questionPage.Question.Survey;
            // The last question is found by comparing Ids with the final entry of the survey's
            // ordered list.
            if (survey.Questions.Last().Id == questionPage.Question.Id)
            {
                // Submission starts from the root page with attempt 0, and the root page is
                // returned at once without waiting for the background result.
                page = arw(page);
                Submit(page, survey, null, new Dictionary<string, object>() { [OJK.N(188667)] = 0 }, OnSubmitError);

                return page;
            }

            // Depends on the contiguous Order values set in LoadQuestions; after the question with
            // Order 2 comes the one with Order 3.
            var nextQuestion = survey.Questions.FirstOrDefault(question => question.Order == questionPage.Question.Order + 1);
            if (nextQuestion == null)
            {
                // If no question has the next Order, YK.QL is called and null is returned.
                YK.QL(OJK.N(188688), new object[0]);

                return null;
            }
            SetCurrentQuestion(nextQuestion);
            return OpenQuestion(survey, page, nextQuestion);
        }
        static void Submit(GPL page, BLN survey, DataTable answers = null, Dictionary<string, object> state = null, Action<Exception, Dictionary<string, object>> errorHandler = null)
        {
            // All work runs on a thread pool thread, so Submit returns before the server call
            // finishes and a failure reaches the caller only through errorHandler.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var root = ELN.arw(page);
                Guid widgetId = BN.ael(root.WidgetId);
                Guid pageId = root.Id;
                Guid surveyId = survey.Id;
                // The answer table is built only when none is passed in; OnSubmitError passes the
                // same table back on each retry.
                if (answers == null) answers = ELN.aru(survey, page);
                try
                {
                    var dataSet = UBL.MitaDex.QN.V(widgetId, pageId, surveyId, answers);
                    // A result without the expected table is treated as a failure and handled by
                    // the catch block like any other exception.
                    if (dataSet == null || !dataSet.Tables.Contains(OJK.N(199173)))
                        throw new ApplicationException(AK.J[OJK.N(305184)]);

                    using (var table = dataSet.Tables[OJK.N(199173)])
                    {
                        // Status and message are read from the first row only.
                        int status = BN.aen(table.Rows[0][OJK.N(199416)]);
                        string message = BN.aeo(table.Rows[0][OJK.N(219131)]);
                        // Status 0 and 4 mark the survey as submitted, 2 and 3 only call
                        // ShowMessage, and any other status throws with the server message, or the
                        // fallback key when the message is null.
                        switch (status)
                        {
                            case 0: 
                                MarkSubmitted(survey); 
                                break;
                            case 2: 
                                ShowMessage(string.Empty, AK.J[OJK.N(304942)]); 
                                break;
                            case 3:
                                ShowMessage(string.Empty, AK.J[OJK.N(305058)]); 
                                break;
                            case 4:
                                ShowMessage(string.Empty, AK.J[OJK.N(78755)]);
                                MarkSubmitted(survey);
                                break;
                            default:
                                throw new ApplicationException(message ?? OJK.N(305184));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (errorHandler != null)
                    {
                        // The retry state carries the page, ids, survey and answer table so a
                        // later attempt can repeat the same submission.
                        var retryState = new Dictionary<string, object>
                        {
                            [OJK.N(70707)] = page, [OJK.N(83513)] = pageId, [OJK.N(188784)] = survey, [OJK.N(569129)] = surveyId, [OJK.N(42820)] = answers
                        };
                        // The attempt number is copied forward from the incoming state; without
                        // it, OnSubmitError reads attempt 0.
                        if (state.ContainsKey(OJK.N(188667)))
                        {
                            if (int.TryParse(Convert.ToString(NDL.J<string, object>(state, OJK.N(188667), 0)), out int attempt))
                                retryState[OJK.N(188667)] = attempt;
                        }
                        errorHandler(ex, retryState);
                    }
                    else YK.G(ex);
                }
            });
        }
        /// <summary>
        /// Writes the value from OJK.N(188760) through MOL.ML under a key formatted with the survey
        /// Id; arx reads the same key.
        /// </summary>
        static void MarkSubmitted(BLN survey) => MOL.ML(string.Format(OJK.N(188739), survey.Id), OJK.N(188760));
        /// <summary>
        /// Always true when multiple submissions are allowed; otherwise true only when MOL.YL, read
        /// with the per-survey key, returns the same string that is passed to it as its second
        /// argument.
        /// </summary>
        internal static bool arx(BLN survey) => survey.AllowMultipleSubmissions ? true : MOL.YL(string.Format(OJK.N(188739), survey.Id), OJK.N(188779)) == OJK.N(188779);
        static void ShowMessage(string title, string message)
        {
        }
        static void OnSubmitError(Exception ex, Dictionary<string, object> state)
        {
            // The exception from each failed attempt goes to YK.G before any retry.
            if (ex != null) YK.G(ex);
            if (state != null)
            {
                if (int.TryParse(Convert.ToString(NDL.J<string, object>(state, OJK.N(188667), 0)), out int attempt))
                {
                    // Retries while attempt is below 3: a first call at attempt 0 that keeps
                    // failing is resubmitted at 1, 2 and 3, four server calls in all, after which
                    // ShowMessage is called.
                    if (attempt < 3)
                    {
                        Submit(NDL.J<string, object>(state, OJK.N(70707), null) as GPL, NDL.J<string, object>(state, OJK.N(188784), null) as BLN, NDL.J<string, object>(state, OJK.N(42820), null) as DataTable,
                            new Dictionary<string, object>() { [OJK.N(188667)] = attempt + 1 }, OnSubmitError);
                        return;
                    }
                    ShowMessage(string.Empty, AK.J[OJK.N(188797)]);
                }
            }
        }
        internal static GPL Q(GPL page, Type pageType)
        {
            // The new page is titled with the root page's caption, not the current page's.
            GPL root = arw(page);
            return page.BT(root.Caption, pageType, true, null);
        }
        internal static DataTable aru(BLN survey, GPL page)
        {
            if (survey == null) return null;
            page = ELN.arw(page);

            // Each answer becomes one row holding an int order, the question Guid, the answer
            // option Guid and the open-answer text.
            var table = new DataTable(OJK.N(188864));
                table.Columns.AddRange(new DataColumn[]
                {
                    new DataColumn(OJK.N(95194), typeof(int)),
                    new DataColumn(OJK.N(188889), typeof(Guid)),
                    new DataColumn(OJK.N(188922), typeof(Guid)),
                    new DataColumn(OJK.N(188965), typeof(string))
                });
            survey.Answers.ForEach(answer =>
            {
                var row = table.NewRow();
                row[OJK.N(95194)] = answer.Order;
                row[OJK.N(188889)] = answer.Question.Id;
                row[OJK.N(188965)] = answer.OpenAnswer;
                // The option column is set only when an answer has an option, so it otherwise
                // stays DBNull.
                if (answer.AnswerOption != null) row[OJK.N(188922)] = answer.AnswerOption.Id;

                table.Rows.Add(row);
            });
            return table;
        }
        /// <summary>
        /// Climbs Parent links past client-only and data-source pages and returns the first page
        /// that is neither, or the topmost page; a data-source page under a client-only page under
        /// a normal page yields the normal page.
        /// </summary>
        internal static GPL arw(GPL page)
        {
            while ((page.IsClientOnly || page.IsDataSource) && page.Parent != null) page = page.Parent;
            return page;
        }
    }
}
