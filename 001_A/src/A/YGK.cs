// YGK is the name that DGK (Pelvedor/Interfaces.3.cs) gives to the entry of its registry, a copy of Pelvedor.ISubscriptionRegistry.
global using YGK = Pelvedor.Subscription;
