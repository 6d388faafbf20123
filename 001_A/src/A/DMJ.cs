// DMJ is the name that IOptionRegistry gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using DMJ = Pelvedor.Subscription;
