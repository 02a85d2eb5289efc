-- BY/UnityToLua.Lua: the game's Lua entry. C# reaches Lua through SimpleInterface and UniInterface:
-- each calls the global Lua function of that name, or reports the call in the log when there is none.

local function dispatch(name, n, ...)
    local func = _G[name]
    if type(func) == "function" then
        return func(...)
    end
    local parts = {}
    for i = 1, n do
        parts[i] = tostring((select(i, ...)))
    end
    UnityToLua.Log("Lua call: " .. name .. "(" .. table.concat(parts, ", ") .. ")")
end

function SimpleInterface(name, ...)
    return dispatch(name, select("#", ...), ...)
end

-- args is the C# object[] (indexed from 0), passed spread to the function.
function UniInterface(name, args)
    local list = {}
    local n = args and args.Length or 0
    for i = 0, n - 1 do
        list[i + 1] = args[i]
    end
    return dispatch(name, n, table.unpack(list, 1, n))
end
