// VO is the name that the list row holders (YFJ, MVJ, EventViewHolder, PostItemViewHolder, ...) and the screens
// that build them (HBJ, MQJ, ZVJ, MediaFotoController) give to the wrapper of a row's view: the alias makes both
// names one class, Pelvedor.BaseView (VO.W(view) is GetInstance, W<T>(id) FindView). QRHistory and Messages, where
// VO was the log, name Log's members.
global using VO = Pelvedor.BaseView;
