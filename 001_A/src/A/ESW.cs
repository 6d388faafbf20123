// ESW is the name that ISampleExceptionKeyValueStore (A/BSW.cs) gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using ESW = Pelvedor.Subscription;
