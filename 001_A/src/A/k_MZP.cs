/*
 * Declares an interface with an event and flag, and one exposing synchronous and Task-based
 * external web calls.
 */
namespace A{interface NZA{event System.EventHandler OXJ;bool AHA{get;}void NHA();}
interface OPN{Pelvedor.Services.ExternalWebCallResult J(Pelvedor.ExternalWebCall J);global::System.Threading.Tasks.Task<Pelvedor.Services.ExternalWebCallResult> N(Pelvedor.ExternalWebCall J);}}
