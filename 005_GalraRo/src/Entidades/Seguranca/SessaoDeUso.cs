/*
 * Persists a usage session: on its first save it gets an identifier from ControlaOID keyed by the
 * type name and a default start time, and it is then saved and flushed.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Seguranca;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Entidades.Seguranca
{
    public class SessaoDeUso : DomainBaseRepository<SessaoDeUso, ISessaoDeUsoRepository>
    {
        public virtual int Oid { get; set; }
        public virtual DateTime? Termino { get; set; }
        public virtual DateTime? Inicio { get; set; }
        public virtual int? Situacao { get; set; }
        public virtual IList<SessaoAplicativo> SessaoAplicativo { get; set; }

        public override void SaveOrUpdate()
        {
            // Oid 0 marks a new record; existing sessions keep their Oid, Inicio and Termino
            // unchanged.
            if (Oid == 0)
            {
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);
                if (!Inicio.HasValue || (Inicio == DateTime.MinValue))
                    Inicio = DateTime.Now;

                // An unset or minimum-date end time is stored as null rather than as
                // DateTime.MinValue.
                if (!Termino.HasValue || (Termino == DateTime.MinValue))
                    Termino = null;
            }

            base.SaveOrUpdate();
            // Flushes right after saving, so the pending write is pushed out before the method
            // returns.
            Flush();
        }
    }
}
