/*
 * Builds survey objects from a content list, attaches their ordered questions, question types and
 * answer options, and walks a user through the survey one question at a time. The current survey
 * and question live in the shared WQE.Z store, so kgl must run before the two Z overloads taking a
 * BCA fragment can find anything. Each new answer set replaces earlier answers to the same
 * question. After the last question, kgm turns the collected answers into a DataTable and
 * SubmitResults sends it on a thread-pool thread, retrying through OnSubmitFailed when it fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace A
{
  internal static class ADI
  {
    /// <summary>
    /// Only a source whose runtime type is exactly IZE is converted; a subclass or any other type
    /// is logged with its full type name and yields an empty list rather than null, and a null
    /// source throws at GetType.
    /// </summary>
    internal static List<GFI> Z(object source, LMA parent)
    {
      var sourceType = source.GetType();

      if (sourceType.Equals(typeof(IZE)))
      {
        return ADI.CreateSurveys((IZE)source, parent);
      }

      var logEntry = UXE.I(UQI.Z(579712), sourceType.FullName);

      return new List<GFI>();
    }

    /// <summary>
    /// Key selector for ordering surveys by the start of their visibility window.
    /// </summary>
    internal static Func<GFI, object> Z() { return survey => survey.VisibleFrom; }
    /// <summary>
    /// True when the current time lies within VisibleFrom..VisibleTill, inclusive at both ends; Now
    /// is read separately for each comparison.
    /// </summary>
    internal static Func<GFI, bool> kgj() { return survey => (DateTimeOffset.Now >= survey.VisibleFrom) && (DateTimeOffset.Now <= survey.VisibleTill); }

    /// <summary>
    /// Every item is wrapped first and questions are loaded afterwards, so each returned survey
    /// already has its full question list.
    /// </summary>
    private static List<GFI> CreateSurveys(IZE items, LMA parent)
    {
      var surveys = new List<GFI>(items.Select(item =>
      {
        return new GFI(item);
      }));

      foreach (var survey in surveys)
      {
        ADI.LoadQuestions(survey, parent);
      }

      return surveys;
    }

    private static void LoadQuestions(GFI survey, LMA parent)
    {
      // Question items are taken from the parent's JA list, filtered by this survey's Id; types
      // and options are reloaded for every survey.
      var children = ORE.Z(ORE.I(parent, FD.KF.JA, true), UQI.Z(579807), survey.Id);

      var questionTypes = ADI.LoadQuestionTypes(parent);
      var answerOptions = ADI.LoadAnswerOptions(parent);

      survey.Questions = new List<XFI>(children.Select((item) => { return new XFI(item, survey); }));
      // The sort is stable, so questions with equal stored Order keep their list order before
      // being renumbered below.
      survey.Questions = survey.Questions.OrderBy((question) => question.Order).ToList();

      var order = 0;
      survey.Questions.ForEach(question =>
      {
        // Renumbers positions as 0, 1, 2, so stored orders 5, 2, 9 become 1, 0, 2; the
        // next-question lookup relies on this Order + 1 sequence having no gaps.
        question.Order = order++;
        // QuestionType stays null when no loaded type has a matching Id.
        question.QuestionType = questionTypes.FirstOrDefault((questionType) => { return questionType.Id == question.QuestionTypeID; });
        // Each question gets only its own options, sorted by their Order, or an empty list if none
        // match.
        question.AnswerOptions = answerOptions.Where((option) => { return option.QuestionId == question.Id; }).OrderBy((option) => { return option.Order; }).ToList();
      });
    }

    private static List<UFI> LoadQuestionTypes(LMA parent)
    {
      IZE questionTypes;
      // The shared CmsData collection is locked only while it is searched for the entry with an
      // empty application item id and the XA list type.
      lock (ZKE.MitaDex.Z.CmsData) { questionTypes = ZKE.MitaDex.Z.CmsData.FirstOrDefault(entry => (entry.Value.ApplicationItemId == Guid.Empty) && (entry.Value.CmsListTypeId == FD.KF.XA)).Value; }

      // The D method is called only when the D property of the cast list is false, before the list
      // is enumerated.
      if (!((VMA<Pelvedor.CMSListContent>)questionTypes).D)
      {
        questionTypes.D();
      }

      return new List<UFI>(questionTypes.Select((item) => { return new UFI(item); }));
    }

    private static List<RFI> LoadAnswerOptions(LMA parent)
    {
      // Holds the options of all questions from the parent's BA list; LoadQuestions splits them
      // per question.
      var answerOptions = ORE.I(parent, FD.KF.BA, true);

      return new List<RFI>(answerOptions.Select((item) => { return new RFI(item); }));
    }

    /// <summary>
    /// Returns null for a null survey or one without questions; otherwise both survey and first
    /// question are stored as current before the first question is shown.
    /// </summary>
    internal static LMA kgl(GFI survey, LMA parent)
    {
      if (survey == null)
      {
        return null;
      }

      XFI firstQuestion = survey.Questions.FirstOrDefault();

      if (firstQuestion == null)
      {
        return null;
      }

      ADI.SetCurrentSurvey(survey);
      ADI.SetCurrentQuestion(firstQuestion);

      return ADI.ShowQuestion(survey, parent, firstQuestion);
    }

    private static void SetCurrentSurvey(GFI survey) { WQE.Z[UQI.Z(579856)] = survey; }
    /// <summary>
    /// Returns the survey stored by kgl, or null when none has been stored.
    /// </summary>
    internal static GFI I()
    {
      GFI survey = WQE.Z.Z<GFI>(UQI.Z(579856), null);

      return survey;
    }

    private static void SetCurrentQuestion(XFI question) { WQE.Z[UQI.Z(579889)] = question; }
    private static XFI GetCurrentQuestion()
    {
      XFI question = WQE.Z.Z<XFI>(UQI.Z(579889), null);

      return question;
    }

    /// <summary>
    /// Answers are discarded when no survey is current. For each question present in the new
    /// answers, all older answers to it are removed first, so two stored answers for Q1 plus one
    /// new one leave a single Q1 answer; other questions are untouched.
    /// </summary>
    private static void StoreAnswers(IEnumerable<JFI> answers)
    {
      var survey = ADI.I();

      if (survey == null)
      {
        return;
      }

      var groups = answers.GroupBy(answer => answer.Question.Id);

      if (groups != null)
      {
        foreach (var group in groups)
        {
          var removed = survey.Answers.RemoveAll(answer => answer.Question.Id == group.Key);
        }
      }

      survey.Answers.AddRange(answers);
    }

    private static LMA ShowQuestion(GFI survey, LMA parent, XFI question)
    {
      // The question's type id is mapped to a view type, shown under the parent with the survey
      // name as caption.
      var type = ORE.Z(question.QuestionTypeID);

      return parent.Q(survey.Name, type, true, null);
    }

    /// <summary>
    /// Binds the current question, its type and its options to the fragment; does nothing when no
    /// question is current.
    /// </summary>
    internal static void Z(BCA fragment)
    {
      var question = ADI.GetCurrentQuestion();

      if (question == null)
      {
        return;
      }

      fragment.Question = question;
      fragment.QuestionType = question.QuestionType;
      fragment.AnswerOptions = question.AnswerOptions;
    }

    /// <summary>
    /// True only when an options list exists and at least one option has a non-empty ImageUrl.
    /// </summary>
    internal static bool kgr(XFI question)
    {
      return (question.AnswerOptions != null) && question.AnswerOptions.Any(option => !string.IsNullOrEmpty(option.ImageUrl));
    }

    internal static LMA Z(BCA fragment, LMA parent)
    {
      var answers = fragment.WP();

      // An empty or null answer set stores nothing and returns null, keeping the current question.
      if ((answers == null) || (answers.Count() == 0))
      {
        return null;
      }

      ADI.StoreAnswers(answers);

      var survey = fragment.Question.Survey;

      // The last question is found by Id. Submission starts with attempt 0, and the root item is
      // returned at once without waiting for the background work.
      if (survey.Questions.Last().Id == fragment.Question.Id)
      {
        parent = ADI.kgo(parent);
        ADI.SubmitResults(parent, survey, null, new Dictionary<string, object> { { UQI.Z(579940), 0 } }, OnSubmitFailed);

        return parent;
      }

      // With renumbered orders, the question at Order 1 leads to the one at Order 2; if none
      // matches, it is logged and null returned.
      var nextQuestion = survey.Questions.FirstOrDefault(question => question.Order == (fragment.Question.Order + 1));

      if (nextQuestion == null)
      {
        var logEntry = UXE.O(UQI.Z(579961));

        return null;
      }

      ADI.SetCurrentQuestion(nextQuestion);

      return ADI.ShowQuestion(survey, parent, nextQuestion);
    }

    private static void SubmitResults(LMA parent, GFI survey, DataTable results = null, Dictionary<string, object> options = null, Action<Exception, Dictionary<string, object>> onError = null)
    {
      ThreadPool.QueueUserWorkItem(state =>
      {
        var cmsItem = ADI.kgo(parent);

        var applicationItemId = cmsItem.WidgetId.jwh();
        var cmsItemId = cmsItem.Id;

        var surveyId = survey.Id;

        // A retry passes its earlier table here, so the answers are rebuilt only on the first
        // attempt.
        results = results ?? ADI.kgm(survey, parent);

        DataSet ds = null;

        try
        {
          ds = ZKE.MitaDex.Z.O(
            applicationItemId,                                   // applicationItemId
            cmsItemId,                                           // cmsItemId
            surveyId,                                            // surveyId
            results                                              // resultTable
          );

          // A reply without the expected table throws, which sends it to the catch block like any
          // other failure.
          if ((ds == null) || !ds.Tables.Contains(UQI.Z(178668)))
          {
            throw new ApplicationException(PYE.Z[UQI.Z(271262)]);
          }

          using (var dt = ds.Tables[UQI.Z(178668)])
          {
            // Only the first row is read. Status 0 marks the survey submitted, 2 and 3 only show a
            // message, 4 shows a message and marks it submitted, and any other status throws with
            // the returned description.
            var status = dt.Rows[0][UQI.Z(178849)].jwj();
            var description = dt.Rows[0][UQI.Z(165538)].jwk();

            switch (status)
            {
              case 0:
                {
                  ADI.MarkSubmitted(survey);
                  break;
                }
              case 2: ADI.ShowMessage(string.Empty, PYE.Z[UQI.Z(271020)]); break;
              case 3: ADI.ShowMessage(string.Empty, PYE.Z[UQI.Z(271136)]); break;
              case 4: ADI.ShowMessage(string.Empty, PYE.Z[UQI.Z(213004)]); ADI.MarkSubmitted(survey); break;
              default:
                {
                  throw new ApplicationException(description ?? UQI.Z(271262));
                }
            }
          }
        }
        catch (Exception ex)
        {
          if (onError != null)
          {
            var args = new Dictionary<string, object> {
              { UQI.Z(164601), parent },
              { UQI.Z(219294), cmsItemId },
              { UQI.Z(580057), survey },
              { UQI.Z(595925), surveyId },
              { UQI.Z(124294), results }
            };

            int attempt;

            // The attempt count is copied to the handler only when the options hold one that
            // parses as an int.
            if (options.ContainsKey(UQI.Z(579940)))
            {
              if (int.TryParse(Convert.ToString(options.Z<string, object>(UQI.Z(579940), 0)), out attempt))
              {
                args[UQI.Z(579940)] = attempt;
              }
            }

            onError(ex, args);
          }
          else
          {
            // With no handler the error is only logged.
            var logEntry = UXE.Z(ex);
          }
        }
      });
    }

    private static void MarkSubmitted(GFI survey)
    {
      YUE.Z(string.Format(UQI.Z(580012), survey.Id), UQI.Z(580033));
    }

    internal static bool kgp(GFI survey)
    {
      if (survey.AllowMultipleSubmissions)
      {
        return true;
      }

      // Otherwise true only when the value read back equals exactly the string passed as its
      // second argument.
      return YUE.D(string.Format(UQI.Z(580012), survey.Id), UQI.Z(580052)) == UQI.Z(580052);
    }

    private static void ShowMessage(string title, string message)
    {
    }

    private static void OnSubmitFailed(Exception error, Dictionary<string, object> args)
    {
      if (error != null)
      {
        var logEntry = UXE.Z(error);
      }

      if (args != null)
      {
        int attempt;

        // Retries with attempt + 1 while attempt is below 3; starting at 0, attempts 0, 1 and 2
        // each trigger a retry, so at most four submissions run before the failure message is
        // shown.
        if (int.TryParse(Convert.ToString(args.Z<string, object>(UQI.Z(579940), 0)), out attempt))
        {
          if (attempt < 3)
          {
            var parent = args.Z<string, object>(UQI.Z(164601), null) as LMA;
            var survey = args.Z<string, object>(UQI.Z(580057), null) as GFI;
            var results = args.Z<string, object>(UQI.Z(124294), null) as DataTable;
            var options = new Dictionary<string, object> { { UQI.Z(579940), attempt + 1 } };

            ADI.SubmitResults(parent, survey, results, options, OnSubmitFailed);
          }
          else
          {
            ADI.ShowMessage(string.Empty, PYE.Z[UQI.Z(271730)]);
          }
        }
      }
    }

    internal static LMA Z(LMA parent, Type type)
    {
      var root = ADI.kgo(parent);

      // Shows the type under the parent, captioned with the root item's caption.
      return parent.Q(root.Caption, type, true, null);
    }

    /// <summary>
    /// Builds one row per stored answer in list order; the answer option column stays DBNull for
    /// answers without an option, and a null survey gives null.
    /// </summary>
    internal static DataTable kgm(GFI survey, LMA parent)
    {
      if (survey == null)
      {
        return null;
      }

      parent = ADI.kgo(parent);

      DataTable results = new DataTable(UQI.Z(580070));

      results.Columns.AddRange(new DataColumn[]
      {
        new DataColumn(UQI.Z(240917), typeof(int)),
        new DataColumn(UQI.Z(580095), typeof(Guid)),
        new DataColumn(UQI.Z(580128), typeof(Guid)),
        new DataColumn(UQI.Z(580171), typeof(string))
      });

      survey.Answers.ForEach(answer =>
      {
        DataRow row = results.NewRow();

        row[UQI.Z(240917)] = answer.Order;
        row[UQI.Z(580095)] = answer.Question.Id;
        row[UQI.Z(580171)] = answer.OpenAnswer;

        if (answer.AnswerOption != null)
        {
          row[UQI.Z(580128)] = answer.AnswerOption.Id;
        }

        results.Rows.Add(row);
      });

      return results;
    }

    /// <summary>
    /// Climbs Parent while the item is client-only or a data source, stopping at the first item
    /// that is neither or at the top of the chain even if it is.
    /// </summary>
    internal static LMA kgo(LMA item)
    {
      while ((item.IsClientOnly || item.IsDataSource) && (item.Parent != null))
      {
        item = item.Parent;
      }

      return item;
    }
  }
}
