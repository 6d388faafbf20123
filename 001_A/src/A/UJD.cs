// UJD is the name that ISubscriptionManager (A/U.cs) gives to the entry it keeps (Subscribe, Unsubscribe,
// IsSubscribed), a copy of Pelvedor.ISubscriptionRegistry's entry.
global using UJD = Pelvedor.Subscription;
