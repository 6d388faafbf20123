// ZOV is the name that UOV gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using ZOV = Pelvedor.Subscription;
