// RHI is the name that copies in this folder (Method's TokenWSItem, the RSS and PDF content module providers) give
// to Pelvedor.CacheObj, whose Current.BaseDir roots their caches; the alias makes both one class.
global using RHI = Pelvedor.CacheObj;
