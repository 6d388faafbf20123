// OHR is the name that DHR gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using OHR = Pelvedor.Subscription;
