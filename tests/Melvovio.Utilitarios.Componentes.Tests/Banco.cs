/*
 * Creates a fresh database file per instance, through NHibernate with the SQLite dialect and
 * SqlServerDriver. The constructor recreates the schema from Mapeamento, then saves the seed rows
 * in one session. After that, AbrirSessao and AbrirContexto hand out independent ways in to the
 * same file, and the caller disposes what it gets. Dispose closes the session factory and then
 * deletes the file, so tests that each build their own Banco never share rows.
 */
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Tool.hbm2ddl;
using SqlServer;
using System;
using System.Data.Linq;
using System.IO;

namespace Melvovio.Utilitarios.Componentes.Tests
{
    public class Estado
    {
        /// <summary>
        /// The members are virtual so NHibernate can build proxies for these classes.
        /// </summary>
        public virtual int ID { get; set; }
        public virtual string Nome { get; set; }
    }

    public class Cidade
    {
        public virtual int ID { get; set; }
        public virtual string Nome { get; set; }
        /// <summary>
        /// Mapped as many-to-one, so it is stored as a foreign key column named after the property.
        /// </summary>
        public virtual Estado Estado { get; set; }
    }

    public class Cliente
    {
        public virtual int ID { get; set; }
        public virtual int Codigo { get; set; }
        public virtual string Nome { get; set; }
        public virtual Cidade Cidade { get; set; }
    }

    /// <summary>
    /// A database file on the SQL Server stand-in, with two states, two cities and three clients, reached
    /// through NHibernate or a DataContext.
    /// </summary>
    public class Banco : IDisposable
    {
        private const string Mapeamento =
            "<hibernate-mapping xmlns='urn:nhibernate-mapping-2.2' assembly='Melvovio.Utilitarios.Componentes.Tests' namespace='Melvovio.Utilitarios.Componentes.Tests'>" +
            "<class name='Estado'><id name='ID'><generator class='assigned'/></id><property name='Nome'/></class>" +
            "<class name='Cidade'><id name='ID'><generator class='assigned'/></id><property name='Nome'/><many-to-one name='Estado'/></class>" +
            "<class name='Cliente'><id name='ID'><generator class='assigned'/></id><property name='Codigo'/><property name='Nome'/><many-to-one name='Cidade'/></class>" +
            "</hibernate-mapping>";

        /// <summary>
        /// GetTempFileName creates an empty, uniquely named file, which SchemaExport then fills
        /// with tables.
        /// </summary>
        private readonly string arquivo = Path.GetTempFileName();
        private readonly ISessionFactory fabrica;

        public Banco()
        {
            Configuration configuracao = new Configuration();
            configuracao.DataBaseIntegration(db =>
            {
                db.Dialect<SQLiteDialect>();
                db.Driver<SqlServerDriver>();
                db.ConnectionString = "Data Source=" + arquivo;
            });
            configuracao.AddXml(Mapeamento);
            // false: the script is not printed; true: it is run against the file.
            new SchemaExport(configuracao).Create(false, true);
            fabrica = configuracao.BuildSessionFactory();
            using (ISession sessao = fabrica.OpenSession())
            {
                // States come before cities and cities before clients. When Flush writes the
                // inserts in save order, each foreign key then names a row already written.
                Estado pernambuco = new Estado { ID = 1, Nome = "Pernambuco" };
                Estado potiguar = new Estado { ID = 2, Nome = "Rio Grande do Norte" };
                Cidade recife = new Cidade { ID = 1, Nome = "Recife", Estado = pernambuco };
                Cidade natal = new Cidade { ID = 2, Nome = "Natal", Estado = potiguar };
                sessao.Save(pernambuco);
                sessao.Save(potiguar);
                sessao.Save(recife);
                sessao.Save(natal);
                sessao.Save(new Cliente { ID = 1, Codigo = 10, Nome = "Ana", Cidade = recife });
                sessao.Save(new Cliente { ID = 2, Codigo = 20, Nome = "Antonio", Cidade = natal });
                sessao.Save(new Cliente { ID = 3, Codigo = 30, Nome = "Bruno", Cidade = natal });
                // Writes the inserts before the session is disposed; no transaction is opened.
                sessao.Flush();
            }
        }

        public ISession AbrirSessao()
        {
            return fabrica.OpenSession();
        }

        public DataContext AbrirContexto()
        {
            // A new connection on the same file, owned by the returned context. Its commands come
            // from SqlServerConnection and so pass through SqlServerCommand's rewriting of SQL
            // Server forms.
            return new DataContext(new SqlServerConnection("Data Source=" + arquivo));
        }

        public void Dispose()
        {
            // The factory is closed before the file is deleted; sessions from AbrirSessao must
            // already be closed by their callers.
            fabrica.Dispose();
            File.Delete(arquivo);
        }
    }
}
