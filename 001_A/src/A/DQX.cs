// DQX is the name that the copy A/LID (of UserBoundContentLock) gives to Pelvedor.ArgumentStore, the arguments of an
// unlock or the first setup; the alias makes both one class.
global using DQX = Pelvedor.ArgumentStore;
