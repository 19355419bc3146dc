/*
 * Exercises activation against corelib.ini in the application's base directory. xUnit builds a new
 * instance for each test, so the constructor removes the file before every test. Written stores a
 * known Activation through clsFile.WriteFile, and the tests then either read it back or call
 * clsActivate.Activate and check the CResult.
 */
using System;
using System.IO;
using SoltaTo;
using Xunit;

// All tests that touch corelib.ini stand in this one class, so they never run in parallel.
// The Activate tests need the stand-ins running: see stubs/run.sh.
public class ActivationTests
{
    public ActivationTests()
    {
        // File.Delete does nothing when the file is absent, so this works whether or not an
        // earlier test left a file behind.
        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "corelib.ini"));
    }

    /// <summary>
    /// Writes fixed field values plus the given serial key, asserts that the write succeeded, and
    /// returns the object so callers can compare each field after reading.
    /// </summary>
    static Activation Written(string serialkey)
    {
        Activation written = new Activation();
        written.Hardwareid = "1A2B-3C4D-5E6F-7A8B";
        written.Serialkey = serialkey;
        written.Validupto = "2026-12-31";
        written.Gracetime = "7";
        Assert.True(new clsFile().WriteFile(written));
        return written;
    }

    [Fact]
    public void WrittenFileReadsBack()
    {
        Activation written = Written("ABCDE-FGHIJ");
        Activation read = new Activation();
        Assert.True(new clsFile().ReadFile(read));
        Assert.Equal(written.Hardwareid, read.Hardwareid);
        Assert.Equal(written.Serialkey, read.Serialkey);
        Assert.Equal(written.Validupto, read.Validupto);
        Assert.Equal(written.Gracetime, read.Gracetime);
    }

    [Fact]
    public void WithoutFileTheServiceIsAskedAndRefuses()
    {
        CResult result = new clsActivate().Activate("00:11:22:33:44:55", "ABCD1234", "SoltaTo", "1.0");
        Assert.False(result.isValid);
        // The expected message is built from Client.Get_HardwareId() at run time, so it matches
        // the machine the test runs on.
        Assert.Equal("Activation refused for client " + Client.Get_HardwareId(), result.Message);
    }

    [Fact]
    public void EmptySerialkeyInFileFailsTheConnection()
    {
        // An empty serial key stored in the file yields the connection-failure message rather than
        // the refusal seen when no file exists.
        Written(string.Empty);
        CResult result = new clsActivate().Activate("00:11:22:33:44:55", "ABCD1234", "SoltaTo", "1.0");
        Assert.False(result.isValid);
        Assert.Equal("Connection failed, please contact Helpdesk for further assistance", result.Message);
    }

    [Fact]
    public void ShortCorrelationIdIsAnError()
    {
        // A two-character correlation id gives the generic activation error.
        CResult result = new clsActivate().Activate("00:11:22:33:44:55", "AB", "SoltaTo", "1.0");
        Assert.False(result.isValid);
        Assert.Equal("Error in Activating of the client", result.Message);
    }
}
