// ONC is the name that QNC gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using ONC = Pelvedor.Subscription;
