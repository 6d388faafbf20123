// ZCT is the name that KCT gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using ZCT = Pelvedor.Subscription;
