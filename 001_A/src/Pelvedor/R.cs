// R: the Android name of the app's resource class, as some screens write it (R.Drawable.search_filter).

global using R = Pelvedor.Resource;
