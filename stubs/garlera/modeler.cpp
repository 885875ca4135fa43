// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// The modeler: reference-counted values, maps, modules, functions, optimizers and one built-in
// class per value kind. It runs no modeling language: module files hold only `name = literal;`.
#include "engine.h"

#include <algorithm>
#include <cctype>
#include <cerrno>
#include <cstring>
#include <fstream>
#include <sstream>

using namespace hx;

namespace {

// HxmType
enum { K_NIL, K_INT, K_DOUBLE, K_STRING, K_EXPR, K_FUNC, K_MAP, K_MODULE, K_CLASS, K_OTHER };
const char* const KIND_NAMES[] = {"nil", "int", "double", "string", "expression", "function", "map", "module", "class", "other"};

struct Modeler;

struct Obj {
    int kind;
    int refs = 0;
    bool pinned = false;
    Modeler* modeler;
    Obj(int k, Modeler* m);
    virtual ~Obj();
};

struct Modeler {
    std::set<Obj*> objects;
    std::map<std::string, Obj*> modules;
    std::vector<std::string> lookupPaths;
    StreamWriterHook writers[3] = {};
    StreamFlusherHook flushers[3] = {};
    bool dying = false;
};

Obj::Obj(int k, Modeler* m) : kind(k), modeler(m) { if (m) m->objects.insert(this); }
Obj::~Obj() { if (modeler && !modeler->dying) modeler->objects.erase(this); }

int kindOf(intptr_t word) { return (word & 3) == 3 ? (int) (word >> 2) : (int) (word & 3); }
bool isRef(const HxmData& d) { return (d.type & 3) == 3 && d.refValue; }
HxmData nil() { HxmData d; d.intValue = 0; d.type = 0; return d; }
HxmData ref(Obj* o) { HxmData d; d.refValue = o; d.type = ((intptr_t) o->kind << 2) | 3; return d; }

void incRef(void* p) { if (p && !static_cast<Obj*>(p)->pinned) ++static_cast<Obj*>(p)->refs; }
void decRef(void* p)
{
    Obj* o = static_cast<Obj*>(p);
    if (!o || o->pinned || (o->modeler && o->modeler->dying)) return;
    if (--o->refs <= 0) delete o;
}
void hold(const HxmData& d) { if (isRef(d)) incRef(d.refValue); }
void release(const HxmData& d) { if (isRef(d)) decRef(d.refValue); }

struct StrObj : Obj { std::string s; StrObj(Modeler* m, std::string v) : Obj(K_STRING, m), s(std::move(v)) {} };

struct MapObj : Obj {
    std::vector<std::pair<HxmData, HxmData>> entries;
    explicit MapObj(Modeler* m) : Obj(K_MAP, m) {}
    ~MapObj() override { clear(); }
    void clear()
    {
        auto old = std::move(entries);
        entries.clear();
        for (auto& e : old) { release(e.first); release(e.second); }
    }
};

struct ModuleObj : Obj {
    std::string name;
    std::vector<std::pair<std::string, HxmData>> globals;
    ModuleObj(Modeler* m, std::string n) : Obj(K_MODULE, m), name(std::move(n)) {}
    ~ModuleObj() override { for (auto& g : globals) release(g.second); }
};

struct FuncObj : Obj {
    std::string name;
    HxmFunctionHook hook;
    void* userData;
    FuncObj(Modeler* m, std::string n, HxmFunctionHook h, void* u) : Obj(K_FUNC, m), name(std::move(n)), hook(h), userData(u) {}
};

struct ClassObj : Obj {
    int valueKind;
    explicit ClassObj(int k) : Obj(K_CLASS, nullptr), valueKind(k) { pinned = true; }
};

struct HandleObj : Obj {
    Optimizer* opt;
    HandleObj(Modeler* m, Optimizer* o) : Obj(K_OTHER, m), opt(o) {}
    ~HandleObj() override { delete opt; }
};

struct OptObj : Obj {
    HandleObj* handle;
    OptObj(Modeler* m, HandleObj* h) : Obj(K_OTHER, m), handle(h) { incRef(h); }
    ~OptObj() override { decRef(handle); }
};

struct ExprObj : Obj {
    HandleObj* handle;
    int id;
    ExprObj(Modeler* m, HandleObj* h, int i) : Obj(K_EXPR, m), handle(h), id(i) { incRef(h); }
    ~ExprObj() override { decRef(handle); }
};

struct IterObj : Obj {
    MapObj* map;
    size_t pos = 0;
    IterObj(Modeler* m, MapObj* mp) : Obj(K_OTHER, m), map(mp) { incRef(mp); }
    ~IterObj() override { decRef(map); }
};

Modeler* modeler(void* p)
{
    if (!p) fail(ERR_MODELER, "Null modeler");
    return static_cast<Modeler*>(p);
}

template <class T>
T* as(void* p, const char* what)
{
    T* t = dynamic_cast<T*>(static_cast<Obj*>(p));
    if (!p || !t) fail(ERR_MODELER, std::string("Expected ") + what);
    return t;
}

// Process-wide and never freed: a scalar value names no modeler.
ClassObj* builtinClass(int kind)
{
    static const std::vector<ClassObj*> classes = [] {
        std::vector<ClassObj*> all;
        for (int k = K_NIL; k <= K_OTHER; ++k) all.push_back(new ClassObj(k));
        return all;
    }();
    return classes[kind];
}

bool sameKey(const HxmData& a, const HxmData& b)
{
    int ka = kindOf(a.type), kb = kindOf(b.type);
    if (ka != kb) return false;
    if (ka == K_NIL) return true;
    if (ka == K_INT) return a.intValue == b.intValue;
    if (ka == K_DOUBLE) return a.dblValue == b.dblValue;
    if (ka == K_STRING) return static_cast<StrObj*>(a.refValue)->s == static_cast<StrObj*>(b.refValue)->s;
    return a.refValue == b.refValue;
}

HxmData callFunction(FuncObj* f, const HxmData* args, int nbArgs)
{
    if (nbArgs < 1 || !args) fail(ERR_MODELER, "A call needs at least the self slot");
    HxmData result = f->hook(f->modeler, args, nbArgs, f->userData);
    return interruptPending() ? nil() : result;
}

HxmData makeArguments(Modeler* m, const char* args, int size)
{
    MapObj* map = new MapObj(m);
    int64_t key = 0;
    for (int start = 0; start < size;) {
        int end = start;
        while (end < size && args[end]) ++end;
        HxmData k;
        k.intValue = key++;
        k.type = K_INT;
        HxmData v = ref(new StrObj(m, std::string(args + start, end - start)));
        hold(v);
        map->entries.push_back({k, v});
        start = end + 1;
    }
    return ref(map);
}

void runMain(void* module, const char* args, int size)
{
    ModuleObj* mod = as<ModuleObj>(module, "a module");
    if (size < 0 || (size > 0 && !args)) fail(ERR_MODELER, "Invalid arguments");
    FuncObj* main = nullptr;
    for (auto& g : mod->globals)
        if (g.first == "main" && kindOf(g.second.type) == K_FUNC) main = static_cast<FuncObj*>(g.second.refValue);
    if (!main) fail(ERR_MODELER, "Module '" + mod->name + "' has no function main");
    HxmData call[2] = {nil(), makeArguments(mod->modeler, args, size)};
    hold(call[1]);
    incRef(main);
    callFunction(main, call, 2);
    decRef(main);
    release(call[1]);
}

void setGlobal(ModuleObj* mod, const std::string& name, const HxmData& value)
{
    hold(value);
    for (size_t k = 0; k < mod->globals.size(); ++k) {
        if (mod->globals[k].first != name) continue;
        HxmData old = mod->globals[k].second;
        if (kindOf(value.type) == K_NIL) mod->globals.erase(mod->globals.begin() + k);
        else mod->globals[k].second = value;
        release(old);
        return;
    }
    if (kindOf(value.type) != K_NIL) mod->globals.push_back({name, value});
}

void registerModule(Modeler* m, ModuleObj* mod)
{
    incRef(mod);
    auto it = m->modules.find(mod->name);
    if (it != m->modules.end()) decRef(it->second);
    m->modules[mod->name] = mod;
}

// A literal of a module file: integer, decimal number, double-quoted string, true, false or nil.
bool parseLiteral(Modeler* m, const std::string& text, HxmData& out)
{
    if (text == "nil") { out = nil(); return true; }
    if (text == "true" || text == "false") { out.intValue = text == "true"; out.type = 5; return true; }
    if (text.size() >= 2 && text.front() == '"' && text.back() == '"') {
        std::string s;
        for (size_t k = 1; k + 1 < text.size(); ++k) {
            if (text[k] == '"') return false;
            if (text[k] == '\\' && k + 2 < text.size()) {
                char c = text[++k];
                s += c == 'n' ? '\n' : c == 't' ? '\t' : c;
            } else {
                s += text[k];
            }
        }
        out = ref(new StrObj(m, s));
        return true;
    }
    if (text.empty()) return false;
    char* end = nullptr;
    errno = 0;
    long long i = std::strtoll(text.c_str(), &end, 10);
    if (*end == 0 && errno == 0) { out.intValue = i; out.type = K_INT; return true; }
    double d = std::strtod(text.c_str(), &end);
    if (*end == 0 && text.find_first_of("0123456789") != std::string::npos) { out.dblValue = d; out.type = K_DOUBLE; return true; }
    return false;
}

std::string trim(const std::string& s)
{
    size_t a = s.find_first_not_of(" \t\r"), b = s.find_last_not_of(" \t\r");
    return a == std::string::npos ? "" : s.substr(a, b - a + 1);
}

ModuleObj* loadModule(Modeler* m, const std::string& name, const std::string& path)
{
    std::ifstream file(path);
    if (!file) fail(ERR_FILE, "Cannot read the module file '" + path + "'");
    auto* mod = new ModuleObj(m, name);
    try {
        std::string line;
        for (int lineNo = 1; std::getline(file, line); ++lineNo) {
            std::string text = trim(line);
            if (text.empty() || text.rfind("//", 0) == 0) continue;
            size_t eq = text.find('=');
            std::string var = eq == std::string::npos ? "" : trim(text.substr(0, eq));
            std::string value = eq == std::string::npos || text.back() != ';' ? "" : trim(text.substr(eq + 1, text.size() - eq - 2));
            bool validName = !var.empty() && (std::isalpha((unsigned char) var[0]) || var[0] == '_') &&
                             std::all_of(var.begin(), var.end(), [](char c) { return std::isalnum((unsigned char) c) || c == '_'; });
            HxmData data;
            if (!validName || !parseLiteral(m, value, data))
                fail(ERR_MODELER, path + ":" + std::to_string(lineNo) + ": the stand-in reads only lines 'name = literal;'");
            setGlobal(mod, var, data);
        }
    } catch (...) {
        incRef(mod);
        decRef(mod);
        throw;
    }
    registerModule(m, mod);
    return mod;
}

[[noreturn]] int noMember(const char* what) { fail(ERR_MODELER, std::string("Built-in classes have no ") + what); }

} // namespace

HX_API void* hxm_create_modeler(void) { return GUARD(return (void*) new Modeler();); }

HX_API void hxm_delete_modeler(void* m)
{
    GUARD(if (!m) return;
          Modeler* md = modeler(m);
          md->dying = true;
          for (Obj* o : md->objects) delete o;
          delete md;);
}

HX_API void hxm_set_std_stream(void* m, int fd, StreamWriterHook writer, StreamFlusherHook flusher, void*)
{
    GUARD(Modeler* md = modeler(m);
          if (fd != 1 && fd != 2) fail(ERR_MODELER, "Unknown stream " + std::to_string(fd));
          md->writers[fd] = writer;
          md->flushers[fd] = flusher;);
}

HX_API void hxm_inc_ref(void* p) { GUARD(incRef(p);); }
HX_API void hxm_dec_ref(void* p) { GUARD(decRef(p);); }
HX_API int hxm_type(void* word) { return GUARD(return kindOf((intptr_t) word);); }

HX_API bool hxm_check_type(void* word, int expected)
{
    return GUARD(int kind = kindOf((intptr_t) word);
                 if (kind != expected)
                     fail(ERR_MODELER, std::string("Expected a value of type ") + (expected >= 0 && expected < 10 ? KIND_NAMES[expected] : "?") +
                                           ", got " + (kind >= 0 && kind < 10 ? KIND_NAMES[kind] : "?"));
                 return true;);
}

HX_API void* hxm_ref_modeler(void* p) { return GUARD(if (!p) fail(ERR_MODELER, "Null reference"); return (void*) static_cast<Obj*>(p)->modeler;); }
HX_API HxmData hxm_ref_get_slot(void* p, int slot) { return GUARD(noMember("slots"); return nil();); }
HX_API void hxm_ref_set_slot(void* p, int slot, HxmData value) { GUARD(noMember("slots");); }

HX_API HxmData hxm_create_string_2(void* m, const char* s, int size)
{
    return GUARD(Modeler* md = modeler(m);
                 if (size < 0 || (size > 0 && !s)) fail(ERR_MODELER, "Invalid string");
                 return ref(new StrObj(md, std::string(s ? s : "", size))););
}

HX_API int hxm_string(void* p, char* s, int size) { return GUARD(return outString(as<StrObj>(p, "a string")->s, s, size);); }

HX_API HxmData hxm_create_map(void* m) { return GUARD(return ref(new MapObj(modeler(m)));); }

static std::pair<HxmData, HxmData>* findEntry(MapObj* map, const HxmData& key)
{
    for (auto& e : map->entries) if (sameKey(e.first, key)) return &e;
    return nullptr;
}

HX_API bool hxm_map_is_defined(void* p, HxmData key) { return GUARD(return findEntry(as<MapObj>(p, "a map"), key) != nullptr;); }

HX_API HxmData hxm_map_get(void* p, HxmData key)
{
    return GUARD(auto* e = findEntry(as<MapObj>(p, "a map"), key); return e ? e->second : nil(););
}

HX_API void hxm_map_set(void* p, HxmData key, HxmData value)
{
    GUARD(MapObj* map = as<MapObj>(p, "a map");
          if (kindOf(key.type) == K_NIL) fail(ERR_MODELER, "A map key cannot be nil");
          for (size_t k = 0; k < map->entries.size(); ++k) {
              if (!sameKey(map->entries[k].first, key)) continue;
              auto old = map->entries[k];
              if (kindOf(value.type) == K_NIL) map->entries.erase(map->entries.begin() + k);
              else hold(value), map->entries[k].second = value, old.first = nil();
              release(old.first);
              release(old.second);
              return;
          }
          if (kindOf(value.type) == K_NIL) return;
          hold(key);
          hold(value);
          map->entries.push_back({key, value}););
}

HX_API void hxm_map_add(void* p, HxmData value)
{
    GUARD(MapObj* map = as<MapObj>(p, "a map");
          int64_t next = 0;
          for (auto& e : map->entries)
              if (kindOf(e.first.type) == K_INT) next = std::max(next, e.first.intValue + 1);
          HxmData key;
          key.intValue = next;
          key.type = K_INT;
          hold(value);
          map->entries.push_back({key, value}););
}

HX_API void hxm_map_clear(void* p) { GUARD(as<MapObj>(p, "a map")->clear();); }
HX_API int64_t hxm_map_count(void* p) { return GUARD(return (int64_t) as<MapObj>(p, "a map")->entries.size();); }

HX_API HxmData hxm_create_iterator(void* p)
{
    return GUARD(MapObj* map = as<MapObj>(p, "a map"); return ref(new IterObj(map->modeler, map)););
}

HX_API bool hxm_iterator_next(void* p, HxmData* key, HxmData* value)
{
    return GUARD(IterObj* it = as<IterObj>(p, "an iterator");
                 if (it->pos >= it->map->entries.size()) return false;
                 *key = it->map->entries[it->pos].first;
                 *value = it->map->entries[it->pos].second;
                 ++it->pos;
                 return true;);
}

HX_API HxmData hxm_create_module(void* m, const char* name)
{
    return GUARD(Modeler* md = modeler(m);
                 auto* mod = new ModuleObj(md, str(name, "module name"));
                 registerModule(md, mod);
                 return ref(mod););
}

HX_API HxmData hxm_get_module(void* m, const char* name)
{
    return GUARD(Modeler* md = modeler(m);
                 std::string n = str(name, "module name");
                 auto it = md->modules.find(n);
                 if (it != md->modules.end()) return ref(it->second);
                 for (auto& dir : md->lookupPaths) {
                     std::string path = dir + "/" + n + ".hxm";
                     if (std::ifstream(path)) return ref(loadModule(md, n, path));
                 }
                 fail(ERR_MODELER, "Unknown module '" + n + "'");
                 return nil(););
}

HX_API void hxm_add_module_lookup_path(void* m, const char* path) { GUARD(modeler(m)->lookupPaths.push_back(str(path, "path"));); }
HX_API void hxm_clear_module_lookup_paths(void* m) { GUARD(modeler(m)->lookupPaths.clear();); }

HX_API HxmData hxm_load_module_from_file(void* m, const char* name, const char* filename)
{
    return GUARD(return ref(loadModule(modeler(m), str(name, "module name"), str(filename, "file name"))););
}

HX_API HxmData hxm_module_get(void* p, const char* name)
{
    return GUARD(ModuleObj* mod = as<ModuleObj>(p, "a module");
                 std::string n = str(name, "variable name");
                 for (auto& g : mod->globals) if (g.first == n) return g.second;
                 return nil(););
}

HX_API void hxm_module_set(void* p, const char* name, HxmData value)
{
    GUARD(setGlobal(as<ModuleObj>(p, "a module"), str(name, "variable name"), value););
}

HX_API void hxm_module_run_main(void* p, const char* args, int size) { GUARD(runMain(p, args, size);); }

HX_API void hxm_module_run(void* p, void* optimizerRef, const char* args, int size)
{
    GUARD(as<OptObj>(optimizerRef, "an optimizer of this modeler");
          runMain(p, args, size););
}

HX_API HxmData hxm_create_optimizer(void* m)
{
    return GUARD(Modeler* md = modeler(m);
                 return ref(new OptObj(md, new HandleObj(md, new Optimizer()))););
}

HX_API HxmData hxm_optimizer_handle(void* p) { return GUARD(return ref(as<OptObj>(p, "an optimizer")->handle);); }
HX_API void* hxm_handle_optimizer(void* p) { return GUARD(return (void*) as<HandleObj>(p, "an optimizer handle")->opt;); }

HX_API void hxm_optimizer_reset(void* p)
{
    GUARD(Optimizer* opt = as<OptObj>(p, "an optimizer")->handle->opt;
          opt->logWriter = nullptr;
          opt->callbacks.clear();
          for (auto& n : opt->nodes) if (n.ext) *n.ext = ExtFunction(););
}

HX_API HxmData hxm_create_expr(void* p, int id)
{
    return GUARD(HandleObj* handle = as<HandleObj>(p, "an optimizer handle");
                 handle->opt->node(id);
                 return ref(new ExprObj(handle->modeler, handle, id)););
}

HX_API int hxm_expr_index(void* p) { return GUARD(return as<ExprObj>(p, "an expression")->id;); }
HX_API HxmData hxm_expr_handle(void* p) { return GUARD(return ref(as<ExprObj>(p, "an expression")->handle);); }

HX_API HxmData hxm_create_function(void* m, const char* name, HxmFunctionHook hook, void* userData)
{
    return GUARD(if (!hook) fail(ERR_MODELER, "Null function");
                 return ref(new FuncObj(modeler(m), name ? name : "", hook, userData)););
}

HX_API HxmData hxm_function_call(void* p, const HxmData* args, int nbArgs)
{
    return GUARD(FuncObj* f = as<FuncObj>(p, "a function");
                 incRef(f);
                 HxmData result = callFunction(f, args, nbArgs);
                 decRef(f);
                 return result;);
}

HX_API int hxm_function_name(void* p, char* s, int size) { return GUARD(return outString(as<FuncObj>(p, "a function")->name, s, size);); }

HX_API HxmData hxm_get_class(HxmData data)
{
    return GUARD(int kind = kindOf(data.type);
                 if (kind < 0 || kind > K_OTHER) fail(ERR_MODELER, "Unknown value type");
                 return ref(builtinClass(kind)););
}

HX_API int hxm_class_name(void* c, char* s, int size) { return GUARD(return outString(KIND_NAMES[as<ClassObj>(c, "a class")->valueKind], s, size);); }
HX_API bool hxm_class_is_final(void* c) { return GUARD(as<ClassObj>(c, "a class"); return true;); }
HX_API bool hxm_class_has_super_class(void* c) { return GUARD(as<ClassObj>(c, "a class"); return false;); }
HX_API HxmData hxm_class_super_class(void* c)
{
    return GUARD(fail(ERR_MODELER, std::string("Class ") + KIND_NAMES[as<ClassObj>(c, "a class")->valueKind] + " has no super class");
                 return nil(););
}
HX_API bool hxm_class_is_subclass_of(void* c, void* parent) { return GUARD(return as<ClassObj>(c, "a class") == as<ClassObj>(parent, "a class");); }
HX_API bool hxm_class_is_instance_of(void* c, HxmData v) { return GUARD(return as<ClassObj>(c, "a class")->valueKind == kindOf(v.type);); }

HX_API void hxm_check_class_instance(void* c, HxmData v)
{
    GUARD(ClassObj* cls = as<ClassObj>(c, "a class");
          if (cls->valueKind != kindOf(v.type)) fail(ERR_MODELER, std::string("The value is not an instance of ") + KIND_NAMES[cls->valueKind]););
}

HX_API HxmData hxm_class_new_instance(void* c, const HxmData* args, int nbArgs)
{
    return GUARD(ClassObj* cls = as<ClassObj>(c, "a class");
                 if (cls->valueKind != K_MAP) fail(ERR_MODELER, std::string("Class ") + KIND_NAMES[cls->valueKind] + " cannot be instantiated");
                 if (nbArgs > 1) fail(ERR_MODELER, "The map constructor takes no argument");
                 return ref(new MapObj(nullptr)););
}

HX_API int hxm_class_nb_members(void* c) { return GUARD(as<ClassObj>(c, "a class"); return 0;); }
HX_API int hxm_class_member_type(void* c, int id) { return GUARD(as<ClassObj>(c, "a class"); return noMember("members");); }
HX_API int hxm_class_member_name(void* c, int id, char* s, int size) { return GUARD(as<ClassObj>(c, "a class"); return noMember("members");); }
HX_API int hxm_class_find_member(void* c, const char* name) { return GUARD(as<ClassObj>(c, "a class"); return -1;); }
HX_API int hxm_class_member_id(void* c, const char* name)
{
    return GUARD(as<ClassObj>(c, "a class"); fail(ERR_MODELER, "Unknown member '" + str(name, "member name") + "'"); return -1;);
}
HX_API HxmData hxm_class_member_method(void* c, int id) { return GUARD(as<ClassObj>(c, "a class"); noMember("methods"); return nil();); }
HX_API int hxm_class_member_slot(void* c, int id) { return GUARD(as<ClassObj>(c, "a class"); return noMember("fields");); }
HX_API HxmData hxm_class_member_get_property(void* c, int id, void* obj) { return GUARD(as<ClassObj>(c, "a class"); noMember("properties"); return nil();); }
HX_API void hxm_class_member_set_property(void* c, int id, void* obj, HxmData v) { GUARD(as<ClassObj>(c, "a class"); noMember("properties");); }
HX_API bool hxm_class_member_is_readonly_property(void* c, int id) { return GUARD(as<ClassObj>(c, "a class"); return noMember("properties") != 0;); }
HX_API void hxm_check_class_property(void* c, int id) { GUARD(as<ClassObj>(c, "a class"); noMember("properties");); }
HX_API int hxm_class_nb_static_members(void* c) { return GUARD(as<ClassObj>(c, "a class"); return 0;); }
HX_API int hxm_class_static_member_name(void* c, int id, char* s, int size) { return GUARD(as<ClassObj>(c, "a class"); return noMember("static members");); }
HX_API int hxm_class_find_static_member(void* c, const char* name) { return GUARD(as<ClassObj>(c, "a class"); return -1;); }
HX_API int hxm_class_static_member_id(void* c, const char* name)
{
    return GUARD(as<ClassObj>(c, "a class"); fail(ERR_MODELER, "Unknown static member '" + str(name, "member name") + "'"); return -1;);
}
HX_API HxmData hxm_class_get_static_member(void* c, int id) { return GUARD(as<ClassObj>(c, "a class"); noMember("static members"); return nil();); }
HX_API void hxm_class_set_static_member(void* c, int id, HxmData v) { GUARD(as<ClassObj>(c, "a class"); noMember("static members");); }
