// RLY is the name that IResourceRegistry gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using RLY = Pelvedor.Subscription;
