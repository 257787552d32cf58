using System;
using Dalrazo.Bd.ConexionOracleManagedDataAccess;

// Uso: Ejemplo usuario contraseña bd [cadenaConexion con {0} usuario, {1} contraseña y {2} bd]
if (args.Length > 3) {
  // With a fourth argument, that argument is the format string and goes first.
  ConexionOracleManagedDataAccess.ConectarOSalir(args[3], args[0], args[1], args[2]);
} else {
  ConexionOracleManagedDataAccess.ConectarOSalir(args[0], args[1], args[2]);
}
Console.WriteLine("Conectado a la base de datos");
