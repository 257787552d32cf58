/*
 * Tests the connection helpers in two ways: direct calls to Conectar, whose callback copies each
 * message into m_error for the assertions, and a theory that runs the Ejemplo program as a child
 * process and checks its exit code and output.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Dalrazo.Bd.ConexionOracleManagedDataAccess.Tests {
  public class ConexionOracleManagedDataAccessTests {

    /// <summary>
    /// xUnit builds a new instance for each test, so a message never carries over between tests.
    /// </summary>
    private string m_error;

    [Fact]
    public void ConectarSinBdDevuelveNuloYAvisa() {
      Assert.Null(ConexionOracleManagedDataAccess.Conectar("usuario", "clave", "", p_mensaje => m_error = p_mensaje));
      Assert.Equal("No se indicó base de datos", m_error);
    }

    [Fact]
    public void ConectarSinServidorDevuelveNuloYElMensajeDelDriver() {
      Assert.Null(ConexionOracleManagedDataAccess.Conectar("usuario", "clave", "127.0.0.1:9/FREEPDB1", p_mensaje => m_error = p_mensaje));
      Assert.StartsWith("ORA-", m_error);
    }

    [Fact]
    public void ConectarConCadenaPoneLaBdEnElHuecoDos() {
      // The database name is expected in the error, showing it filled slot {2} of the format
      // string.
      Assert.Null(ConexionOracleManagedDataAccess.Conectar("User Id={0};Password={1};Data Source={2}", "usuario", "clave", "ALIAS_INEXISTENTE", p_mensaje => m_error = p_mensaje));
      Assert.Contains("ALIAS_INEXISTENTE", m_error);
    }

    [Theory]
    [InlineData("No se indicó base de datos", "usuario", "clave", "")]
    [InlineData("ALIAS_INEXISTENTE", "usuario", "clave", "ALIAS_INEXISTENTE", "User Id={0};Password={1};Data Source={2}")]
    public void ConectarOSalirTerminaConCodigoDos(string p_esperado, params string[] p_argumentos) {
      var l_inicio = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
      // Ejemplo.dll is expected beside the test assembly in its output directory.
      l_inicio.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Ejemplo.dll"));
      foreach (string l_argumento in p_argumentos) { l_inicio.ArgumentList.Add(l_argumento); }
      using var l_proceso = Process.Start(l_inicio);
      // Reading all output before WaitForExit keeps a full pipe buffer from blocking both
      // processes.
      string l_salida = l_proceso.StandardOutput.ReadToEnd();
      l_proceso.WaitForExit();
      Assert.Equal(2, l_proceso.ExitCode);
      Assert.Contains(p_esperado, l_salida);
      Assert.DoesNotContain("Conectado", l_salida);
    }
  }
}
