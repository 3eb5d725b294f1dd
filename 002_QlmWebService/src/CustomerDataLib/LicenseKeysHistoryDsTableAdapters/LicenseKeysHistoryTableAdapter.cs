using System.Data;
using System.Data.OleDb;

namespace CustomerDataLib.LicenseKeysHistoryDsTableAdapters;

public partial class LicenseKeysHistoryTableAdapter
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    private void InitCommandCollection()
    {
        roj = new OleDbCommand[19];

        roj[0] = new OleDbCommand();
        roj[0].Connection = Connection;
        roj[0].CommandText = StringTable.GetResourceString(409736);
        roj[0].CommandType = CommandType.Text;

        roj[1] = new OleDbCommand();
        roj[1].Connection = Connection;
        roj[1].CommandText = StringTable.GetResourceString(411116);
        roj[1].CommandType = CommandType.Text;

        roj[2] = new OleDbCommand();
        roj[2].Connection = Connection;
        roj[2].CommandText = StringTable.GetResourceString(411058);
        roj[2].CommandType = CommandType.Text;
        roj[2].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Original, false, null));
        roj[2].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Original, false, null));

        roj[3] = new OleDbCommand();
        roj[3].Connection = Connection;
        roj[3].CommandText = StringTable.GetResourceString(410826);
        roj[3].CommandType = CommandType.Text;
        roj[3].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410780), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410780), DataRowVersion.Original, false, null));

        roj[4] = new OleDbCommand();
        roj[4].Connection = Connection;
        roj[4].CommandText = StringTable.GetResourceString(410777);
        roj[4].CommandType = CommandType.Text;
        roj[4].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.WChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));

        roj[5] = new OleDbCommand();
        roj[5].Connection = Connection;
        roj[5].CommandText = StringTable.GetResourceString(411913);
        roj[5].CommandType = CommandType.Text;
        roj[5].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));
        roj[5].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(412051), OleDbType.Date, 8, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(412051), DataRowVersion.Current, false, null));

        roj[6] = new OleDbCommand();
        roj[6].Connection = Connection;
        roj[6].CommandText = StringTable.GetResourceString(412039);
        roj[6].CommandType = CommandType.Text;
        roj[6].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.WChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));

        roj[7] = new OleDbCommand();
        roj[7].Connection = Connection;
        roj[7].CommandText = StringTable.GetResourceString(411674);
        roj[7].CommandType = CommandType.Text;
        roj[7].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));
        roj[7].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(412051), OleDbType.Date, 8, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(412051), DataRowVersion.Current, false, null));
        roj[7].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Current, false, null));

        roj[8] = new OleDbCommand();
        roj[8].Connection = Connection;
        roj[8].CommandText = StringTable.GetResourceString(413561);
        roj[8].CommandType = CommandType.Text;
        roj[8].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));
        roj[8].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(412051), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(412051), DataRowVersion.Current, false, null));

        roj[9] = new OleDbCommand();
        roj[9].Connection = Connection;
        roj[9].CommandText = StringTable.GetResourceString(413597);
        roj[9].CommandType = CommandType.Text;
        roj[9].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Current, false, null));
        roj[9].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423514), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423514), DataRowVersion.Current, false, null));
        roj[9].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423605), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423605), DataRowVersion.Current, false, null));
        roj[9].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));

        roj[10] = new OleDbCommand();
        roj[10].Connection = Connection;
        roj[10].CommandText = StringTable.GetResourceString(423568);
        roj[10].CommandType = CommandType.Text;
        roj[10].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Current, false, null));
        roj[10].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423605), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423605), DataRowVersion.Current, false, null));
        roj[10].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));

        roj[11] = new OleDbCommand();
        roj[11].Connection = Connection;
        roj[11].CommandText = StringTable.GetResourceString(422961);
        roj[11].CommandType = CommandType.Text;

        roj[12] = new OleDbCommand();
        roj[12].Connection = Connection;
        roj[12].CommandText = StringTable.GetResourceString(423059);
        roj[12].CommandType = CommandType.Text;

        roj[13] = new OleDbCommand();
        roj[13].Connection = Connection;
        roj[13].CommandText = StringTable.GetResourceString(424462);
        roj[13].CommandType = CommandType.Text;

        roj[14] = new OleDbCommand();
        roj[14].Connection = Connection;
        roj[14].CommandText = StringTable.GetResourceString(424374);
        roj[14].CommandType = CommandType.Text;

        roj[15] = new OleDbCommand();
        roj[15].Connection = Connection;
        roj[15].CommandText = StringTable.GetResourceString(424039);
        roj[15].CommandType = CommandType.Text;

        roj[16] = new OleDbCommand();
        roj[16].Connection = Connection;
        roj[16].CommandText = StringTable.GetResourceString(423945);
        roj[16].CommandType = CommandType.Text;
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425452), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425452), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425429), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425429), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425422), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425422), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425391), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425391), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425376), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425376), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425359), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425359), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425346), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425346), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425074), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425074), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425066), OleDbType.VarWChar, 4000, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425066), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425034), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425034), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425011), OleDbType.Boolean, 2, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425011), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(424986), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(424986), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(412051), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(412051), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(424973), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(424973), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425204), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425204), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423514), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423514), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425186), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425186), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425154), OleDbType.VarWChar, int.MaxValue, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425154), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425144), OleDbType.VarWChar, 32, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425144), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425132), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425132), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425111), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425111), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423605), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423605), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425099), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425099), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418675), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418675), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418662), OleDbType.Boolean, 2, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418662), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418644), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418644), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418621), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418621), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418577), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418577), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418807), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418807), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418791), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418791), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418782), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418782), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418755), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418755), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418731), OleDbType.VarWChar, int.MaxValue, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418731), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418707), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418707), DataRowVersion.Current, false, null));
        roj[16].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418694), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418694), DataRowVersion.Current, false, null));

        roj[17] = new OleDbCommand();
        roj[17].Connection = Connection;
        roj[17].CommandText = StringTable.GetResourceString(418411);
        roj[17].CommandType = CommandType.Text;
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410851), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410851), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425452), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425452), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(410837), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(410837), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425429), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425429), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423605), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423605), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425099), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425099), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418675), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418675), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425422), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425422), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425391), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425391), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425376), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425376), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425359), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425359), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425346), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425346), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425074), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425074), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425066), OleDbType.VarWChar, 4000, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425066), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425034), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425034), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425011), OleDbType.Boolean, 2, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425011), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(424986), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(424986), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(412051), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(412051), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(424973), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(424973), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425204), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425204), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(423514), OleDbType.VarWChar, 100, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(423514), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425186), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425186), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418662), OleDbType.Boolean, 2, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418662), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425154), OleDbType.VarWChar, int.MaxValue, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425154), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425144), OleDbType.VarWChar, 32, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425144), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425132), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425132), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(425111), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(425111), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418621), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418621), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418577), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418577), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(419133), OleDbType.Boolean, 2, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(419133), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418644), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418644), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418782), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418782), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418755), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418755), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418731), OleDbType.VarWChar, int.MaxValue, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418731), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418791), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418791), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418807), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418807), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418707), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418707), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(419264), OleDbType.VarWChar, 50, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(419264), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(419218), OleDbType.VarWChar, 255, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(419218), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(419203), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(419203), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418923), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418923), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418895), OleDbType.Integer, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418895), DataRowVersion.Current, false, null));
        roj[17].Parameters.Add(new OleDbParameter(StringTable.GetResourceString(418694), OleDbType.Date, 0, ParameterDirection.Input, 0, 0, StringTable.GetResourceString(418694), DataRowVersion.Current, false, null));

        roj[18] = new OleDbCommand();
        roj[18].Connection = Connection;
        roj[18].CommandText = StringTable.GetResourceString(418835);
        roj[18].CommandType = CommandType.Text;
    }
}
