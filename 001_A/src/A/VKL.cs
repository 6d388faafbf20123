// VKL is a post of the tweet lists (TwitterFacade, FFL and ItemLayout cast their tweets to it; IQuery.GetResults): the
// alias makes VKL the framework's Pelvedor.ITweet.
global using VKL = Pelvedor.ITweet;
