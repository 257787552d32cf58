using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace Dalrazo.Bd.ConexionOracleManagedDataAccess {
  /// <summary>
  /// Opens Oracle connections, reporting failures through a callback that defaults to the console.
  /// </summary>
  public static class ConexionOracleManagedDataAccess {

    /// <summary>
    /// Conectar con la base de datos utilizando el usuario, la contraseña y el nombre
    /// (o descriptor de conexión) de la base de datos indicados.
    /// </summary>
    /// <param name="p_usuario">Usuario a utilizar</param>
    /// <param name="p_password">Contraseña a utilizar</param>
    /// <param name="p_bd">Nombre de la base de datos a utilizar</param>
    /// <param name="p_error">Muestra el resultado de error en la conexión. Por defecto es Console.WriteLine</param>
    /// <returns>Conexión con la base de datos</returns>
    public static IDbConnection Conectar(string p_usuario, string p_password, string p_bd, Action<string> p_error = null) {
      if (p_error == null) { p_error = Console.WriteLine; }
      System.Diagnostics.Trace.WriteLine("Conectando a la base de datos");
      // An empty database name returns null without trying to connect. The template overload has
      // no such check.
      if (string.IsNullOrEmpty(p_bd)) {
        System.Diagnostics.Trace.WriteLine("No se indicó base de datos");
        p_error("No se indicó base de datos");
        return null;
      }
      // The builder quotes the values, so a password containing ';' or '=' stays a single value.
      var l_oracleConnectionStringBuilder = new OracleConnectionStringBuilder();
      l_oracleConnectionStringBuilder.UserID = p_usuario;
      l_oracleConnectionStringBuilder.Password = p_password;
      l_oracleConnectionStringBuilder.DataSource = p_bd;
      return Conectar(l_oracleConnectionStringBuilder.ConnectionString, p_error);
    }


    /// <summary>
    /// Conectar con la base de datos mediante la cadena de conexión indicada aplicando
    /// en ella el usuario, contraseña y base de datos indicada.
    /// </summary>
    /// <param name="p_cadenaConexion">Cadena de conexión a utilizar</param>
    /// <param name="p_usuario">Usuario a utilizar</param>
    /// <param name="p_password">Contraseña a utilizar</param>
    /// <param name="p_bd">Nombre de la base de datos a utilizar</param>
    /// <param name="p_error">Muestra el resultado de error en la conexión. Por defecto es Console.WriteLine</param>
    /// <returns>Conexión con la base de datos</returns>
    public static IDbConnection Conectar(string p_cadenaConexion, string p_usuario, string p_password, string p_bd, Action<string> p_error = null) {
      if (p_error == null) { p_error = Console.WriteLine; }
      System.Diagnostics.Trace.WriteLine("Conectando a la base de datos");
      // The template's {0}, {1} and {2} receive user, password and database. For example, "User
      // Id={0};Password={1};Data Source={2}". A template using {3} or an unescaped brace throws
      // FormatException here, which is not caught.
      string l_cadenaConexion = string.Format(p_cadenaConexion, p_usuario, p_password, p_bd);
      return Conectar(l_cadenaConexion, p_error);
    }


    /// <summary>
    /// Conectar con la base de datos utilizando el usuario, la contraseña y el nombre
    /// (o descriptor de conexión) de la base de datos indicados.
    /// Si no se consigue conectar, se ejecuta una salida del programa.
    /// </summary>
    /// <param name="p_usuario">Usuario a utilizar</param>
    /// <param name="p_password">Contraseña a utilizar</param>
    /// <param name="p_bd">Nombre de la base de datos a utilizar</param>
    /// <param name="p_error">Muestra el resultado de error en la conexión. Por defecto es Console.WriteLine</param>
    /// <returns>Conexión con la base de datos</returns>
    public static IDbConnection ConectarOSalir(string p_usuario, string p_password, string p_bd, Action<string> p_error = null) {
      if (p_error == null) { p_error = Console.WriteLine; }
      IDbConnection l_bd = Conectar(p_usuario, p_password, p_bd, p_error);
      if (l_bd == null) {
        System.Diagnostics.Trace.WriteLine("Imposible conectar con la base de datos.");
        // Exit code 2 marks a failed connection. The return after it is only there to satisfy the
        // compiler.
        Environment.Exit(2);
        return null;
      } else {
        return l_bd;
      }
    }

    /// <summary>
    /// Conectar con la base de datos mediante la cadena de conexión indicada aplicando
    /// en ella el usuario, contraseña y base de datos indicada.
    /// Si no se puede conectar, se cancela el programa.
    /// </summary>
    /// <param name="p_cadenaConexion">Cadena de conexión a utilizar</param>
    /// <param name="p_usuario">Usuario a utilizar</param>
    /// <param name="p_password">Contraseña a utilizar</param>
    /// <param name="p_bd">Nombre de la base de datos a utilizar</param>
    /// <param name="p_error">Muestra el resultado de error en la conexión. Por defecto es Console.WriteLine</param>
    /// <returns>Conexión con la base de datos</returns>
    public static IDbConnection ConectarOSalir(string p_cadenaConexion, string p_usuario, string p_password, string p_bd, Action<string> p_error = null) {
      if (p_error == null) { p_error = Console.WriteLine; }
      IDbConnection l_bd = Conectar(p_cadenaConexion, p_usuario, p_password, p_bd, p_error);
      if (l_bd == null) {
        System.Diagnostics.Trace.WriteLine("Imposible conectar con la base de datos.");
        Environment.Exit(2);
        return null;
      } else {
        return l_bd;
      }
    }


    private static IDbConnection Conectar(string p_cadenaConexion, Action<string> p_error) {
      var l_conexion = new OracleConnection(p_cadenaConexion);
      // The handler is attached before Open and stays attached, so this open and every later Open
      // set the session date format to DD/MM/YYYY.
      l_conexion.ConnectionOpen += (p_argumentos) => {
        OracleGlobalization l_info = p_argumentos.Connection.GetSessionInfo();
        l_info.DateFormat = "DD/MM/YYYY";
        p_argumentos.Connection.SetSessionInfo(l_info);
      };
      try {
        l_conexion.Open();
      } catch (Exception l_error) {
        System.Diagnostics.Trace.WriteLine(string.Format("[{0}] {1}", l_error.GetType().Name, l_error.Message));
        l_conexion.Dispose();
        p_error(l_error.Message);
        return null;
      }
      // The connection is returned closed. Open here only checks that the credentials work, so
      // callers must call Open again before use.
      l_conexion.Close();
      return l_conexion;
    }

  }
}
