// JKD is what the Facebook data connectors in this folder (ZRM, PRM, IRM, YRM) call the request they build:
// Pelvedor.NetworkRequest (url, id, description, credentials, headers), as in their twins; as OXD.
global using JKD = Pelvedor.NetworkRequest;
