// DJT is the name that EAT (an ApplicationService copy) and the lock views of QRScan give to a content lock, ContentLock; the alias makes both one class.
global using DJT = Pelvedor.DataModel.ContentLock;
