// VNB is the name that QNB gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using VNB = Pelvedor.Subscription;
