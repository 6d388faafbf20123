// NMA is the name that IMA gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using NMA = Pelvedor.Subscription;
