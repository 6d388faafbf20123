// RRA is the name that XRA (A/__MZP.5.cs) gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using RRA = Pelvedor.Subscription;
