// SSJ is what copies of the framework in this folder call Pelvedor.IDataRequest: the request handed to a failure
// handler (Twitter sources, FlickrPhotoLoader) and the base of DataDownload<T>; as IAG, UFI, ASE. (WBI's [SSJ(...)],
// ScriptMethod in its twin AMWebservice, is renamed there.)
global using SSJ = Pelvedor.IDataRequest;
