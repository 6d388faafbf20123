// VQA is the name that copies of the framework in this folder give to Pelvedor.ExternalWebCall, the request that
// the web worker (OPN, the copy of IWebWorkerService) executes, at once or awaitable: the alias makes both names one class.
global using VQA = Pelvedor.ExternalWebCall;
