// KLW is the field description that IMethodBodyAdapter.SetBlock(index, KLW) takes, IMethodBodyAdapter being a copy of
// MitaDex.IDataSetWriterIntf (AddField(int, TFieldInfo), AddRow(int, object[]), ...): the alias makes KLW that struct.
global using KLW = MitaDex.TFieldInfo;
