// JBU is the name that TBU (A/FrameworkContractCopies.cs) gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using JBU = Pelvedor.Subscription;
