using System.Linq;
using AutoMapper;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// Maps each row of the DB property layer to the unit of work's entity that extends it, and back
    /// </summary>
    public class AutoMapperConfig
    {
        public static IMapper Mapper { get; } = new MapperConfiguration(cfg =>
        {
            foreach (var entity in typeof(AutoMapperConfig).Assembly.GetTypes().Where(t => t.Namespace == typeof(AutoMapperConfig).Namespace && t.BaseType != null && t.BaseType.Namespace == "Common.DbPropertyLayer"))
            {
                cfg.CreateMap(entity.BaseType, entity);
                cfg.CreateMap(entity, entity.BaseType);
                cfg.CreateMap(entity, entity);
                cfg.CreateMap(entity.BaseType, entity.BaseType);
            }
            // the view model of an entity (MiGSAccountVM) that a save hands in maps by its property names onto the entity
            var entities = typeof(AutoMapperConfig).Assembly.GetTypes().Where(t => t.Namespace == typeof(AutoMapperConfig).Namespace && !t.IsNested).ToDictionary(t => t.Name + "VM");
            foreach (var viewModel in typeof(AutoMapperConfig).Assembly.GetTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("Common.Message") && entities.ContainsKey(t.Name)))
            {
                cfg.CreateMap(viewModel, entities[viewModel.Name]);
            }
        }).CreateMapper();
    }
}
