/*
 * Enumerates the stages Initial, Started, Running, Completed and Failed, numbered zero to four.
 */
namespace A {
        enum Stage {
            Initial,
            Started,
            Running,
            Completed,
            Failed,
        }
    }
