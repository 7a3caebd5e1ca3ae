// Does a COM client's part: points KEdFomei at the server, logs in, asks for the server's date
// and runs a SQL text.
using System;
using KEdFomeiBD;

namespace Client
{
    static class Program
    {
        // Arguments: host port user "SQL text"
        static void Main(string[] args)
        {
            var kedfomei = new KEdFomei();
            kedfomei.Set_Appserver(args[0], args[1]);

            object datos;
            string error;
            int login = kedfomei.ProgramLogin(new object[] { args[2] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + string.Join(", ", (object[])datos) + " " + error);

            Console.WriteLine("BuscarFechaServidor: " + kedfomei.BuscarFechaServidor());

            int filas = kedfomei.EjecutarSQL(new object[] { args[3] }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + filas + " " + string.Join(", ", (object[])datos) + " " + error);

            kedfomei.Dispose();
        }
    }
}
