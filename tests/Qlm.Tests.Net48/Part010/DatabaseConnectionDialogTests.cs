using DorleNor.v10;
using Xunit;

// Part 010: the wizard's database connection dialog (DorleNor.v10.QlmConnectToDbFrm2) reads the server and the database
// from a connection string's first two entries and hands them back; a string with one entry gives no database.
public class DatabaseConnectionDialogTests
{
    [Fact]
    public void DialogHandsBackServerAndDatabaseOfTheConnectionString()
    {
        using (var dialog = new QlmConnectToDbFrm2("Server=127.0.0.1;Database=qlm"))
        {
            Assert.Equal("127.0.0.1", dialog.DatabaseServer);
            Assert.Equal("qlm", dialog.DatabaseName);
        }
        using (var dialog = new QlmConnectToDbFrm2("Server=127.0.0.1"))
        {
            Assert.Equal("127.0.0.1", dialog.DatabaseServer);
            Assert.Equal(string.Empty, dialog.DatabaseName);
        }
    }
}
