// SQV is the name that OQV gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using SQV = Pelvedor.Subscription;
